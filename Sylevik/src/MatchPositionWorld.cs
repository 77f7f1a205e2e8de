/*
 * Makes this object's world position follow target: Match copies it outright, Approach eases
 * toward it, and ShouldSleep reports no movement since UpdateLastValues.
 */
using UnityEngine;
using Sylevik.Core.Extensions;

public class MatchPositionWorld : MatchTransformBase 
{
    private Vector3 lastPosition;

    protected override void Match() 
    {
        this.transform.position = target.position;
    }

    protected override void Approach() 
    {
        // Lerp clamps its factor to 0..1. With accel 5 and 0.02 s frames the factor is 0.1, so 10%
        // of the remaining gap closes each frame.
        this.transform.position = Vector3.Lerp(this.transform.position, target.position, accel * Time.deltaTime);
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
