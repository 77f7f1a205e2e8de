/*
 * Follows target's world position like the plain world matcher, but each axis can ease at its own
 * rate.
 */
using UnityEngine;
using Sylevik.Core.Extensions;

public class MatchPositionWorldPerAxis : MatchTransformBase 
{
    public Vector3 perAxisAccel;
    private Vector3 lastPosition;

    protected override void Match() 
    {
        this.transform.position = target.position;
    }

    protected override void Approach() 
    {
        // accel times perAxisAccel times Time.deltaTime gives a Vector3 with one factor per axis,
        // all scaled by the shared accel, which Lerp3D receives.
        this.transform.position = this.transform.position.Lerp3D(target.position, accel * perAxisAccel * Time.deltaTime);
    }

    protected override bool ShouldSleep() 
    {
        return lastPosition == transform.position;
    }

    protected override void UpdateLastValues() 
    {
        lastPosition = transform.position;
    }
}
