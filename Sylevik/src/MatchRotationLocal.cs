/*
 * Makes this object's local rotation follow target's local rotation. Match snaps it and Approach
 * slerps toward it, and ShouldSleep compares against the rotation stored by UpdateLastValues.
 */
using UnityEngine;

public class MatchRotationLocal : MatchTransformBase 
{
    private Quaternion lastRotation;

    protected override void Match() 
    {
        this.transform.localRotation = this.target.localRotation;
    }

    protected override void Approach() 
    {
        this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, this.target.localRotation, accel * Time.deltaTime);
    }

    protected override bool ShouldSleep() 
    {
        // Quaternion == in Unity is approximate, so a tiny residual turn still makes this return
        // true.
        return lastRotation == transform.localRotation;
    }

    protected override void UpdateLastValues() 
    {
        lastRotation = transform.localRotation;
    }
}
