/*
 * Matches rotation like the local rotation matcher, but in world space, so the parent rotation of
 * either object is taken into account.
 */
using UnityEngine;

public class MatchRotationWorld : MatchTransformBase 
{
    private Quaternion lastRotation;

    protected override void Match() 
    {
        this.transform.rotation = target.rotation;
    }

    protected override void Approach() 
    {
        // Slerp clamps accel * Time.deltaTime to 0..1, so a large accel or a long frame lands on
        // the target rotation at once.
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, target.rotation, accel * Time.deltaTime);
    }

    protected override bool ShouldSleep() 
    {
        return lastRotation == transform.rotation;
    }

    protected override void UpdateLastValues() 
    {
        lastRotation = transform.rotation;
    }
}
