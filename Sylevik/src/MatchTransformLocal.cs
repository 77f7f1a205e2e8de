/*
 * Copies target's local position and rotation onto this object, or eases toward them, so the two
 * match relative to their own parents rather than in world space. Sleep requires both position and
 * rotation to be unchanged since UpdateLastValues.
 */
using UnityEngine;

public class MatchTransformLocal : MatchTransformBase 
{
    private Vector3 lastPosition;
    private Quaternion lastRotation;

    protected override void Match() 
    {
        // target is already a Transform, so target.transform refers to the same component.
        this.transform.localPosition = this.target.transform.localPosition;
        this.transform.localRotation = this.target.transform.localRotation;
    }

    protected override void Approach() 
    {
        // Position and rotation share one factor, accel * Time.deltaTime, so both close the same
        // share of their gap each frame.
        this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, this.target.transform.localPosition, accel * Time.deltaTime);
         this.transform.localRotation = Quaternion.Slerp (this.transform.localRotation, this.target.transform.localRotation, accel * Time.deltaTime);
    }

    protected override bool ShouldSleep() 
    {
        return lastPosition == transform.localPosition && lastRotation == transform.localRotation;
    }

    protected override void UpdateLastValues() 
    {
        lastPosition = transform.localPosition;
        lastRotation = transform.localRotation;
    }
}
