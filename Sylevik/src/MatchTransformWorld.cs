/*
 * Makes this object follow target's world position and rotation. Position eases by Lerp, or by
 * SmoothDamp with a velocity carried between frames when useSmoothDamp is set, and rotation always
 * slerps. Sleep requires both values to be unchanged since UpdateLastValues.
 */
using UnityEngine;

public class MatchTransformWorld : MatchTransformBase 
{
    public bool useSmoothDamp;

    /// <summary>
    /// Holds the current SmoothDamp velocity, which every SmoothDamp call writes back. It is used
    /// only when useSmoothDamp is set.
    /// </summary>
    private Vector3 smoothDampVelocity;
    public float smoothDampTime;

    private Vector3 lastPosition;
    private Quaternion lastRotation;

    protected override void Match() 
    {
        transform.position = target.position;
        transform.rotation = target.rotation;
    }

    protected override void Approach() 
    {
        if( useSmoothDamp) 
        {
            // accel * Time.deltaTime is passed as SmoothDamp's time step, so accel 2 advances the
            // damping twice as fast as real time. maxSpeed is unlimited.
            transform.position = Vector3.SmoothDamp( transform.position, target.position, ref smoothDampVelocity,
                smoothDampTime, float.PositiveInfinity, accel * Time.deltaTime);
        }
        else
        {
            this.transform.position = Vector3.Lerp(this.transform.position, this.target.position, accel * Time.deltaTime);
        }

        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, this.target.rotation, accel * Time.deltaTime);
    }

    protected override bool ShouldSleep() 
    {
        return lastPosition == transform.position && lastRotation == transform.rotation;
    }

    protected override void UpdateLastValues() 
    {
        lastPosition = transform.position;
        lastRotation = transform.rotation;
    }
}
