/*
 * Adds a target Transform to MatchObjectBase and reports having a target only while one is
 * assigned.
 */
using UnityEngine;

public class MatchTransformBase : MatchObjectBase 
{
    public Transform target;

    public override bool HasTarget() 
    {
        return this.target != null;
    }
}
