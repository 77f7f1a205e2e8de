/*
 * Makes the object follow the target's local position, either snapping to it or easing toward it.
 * It reports itself ready to sleep when its own local position has not changed between checks.
 */
using UnityEngine;

public class MatchPositionLocal : MatchTransformBase
{
    private Vector3 lastPosition;

    protected override void Match()
    {
        transform.localPosition = target.transform.localPosition;
    }

    protected override void Approach()
    {
        // Example: an accel of 5 and a deltaTime of 0.02 close 10% of the remaining gap each
        // frame.
        transform.localPosition = Vector3.Lerp(transform.localPosition, target.transform.localPosition, accel * Time.deltaTime);
    }

    protected override bool ShouldSleep()
    {
        if (lastPosition != transform.localPosition) return false;
        return true;
    }

    protected override void UpdateLastValues()
    {
        lastPosition = transform.localPosition;
    }
}
