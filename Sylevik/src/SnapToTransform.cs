/*
 * Picks the nearest of several target Transforms and eases this object onto it, optionally
 * matching rotation as well. Run finds the target, raises onTargetFound, and calls SnapTo to
 * restart the easing coroutine. That coroutine raises onTargetSnap before its first step and ends
 * once the position (and the rotation, if enabled) match or the component is disabled.
 */
using UnityEngine;
using System.Collections;

public class SnapToTransform : MonoBehaviour
{
    public delegate void TargetSnap(Transform target);
    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check.
    /// </summary>
    public event TargetSnap onTargetSnap = (Transform a) => {};
    
    public delegate void OnTargetFound(Transform target);
    public event OnTargetFound onTargetFound = (Transform a) => {};

    public Transform[] targets;
    public float accel = 5;
    public bool snapRotation;

    private int _closestIndex = -1;
    /// <summary>
    /// Holds the result of the last Run and stays -1 until then.
    /// </summary>
    public int closestIndex { get { return _closestIndex; } }

    public void Run() 
    {
        _closestIndex = GetBestTargetIndex();

        // -1 means there is no target or the object is already standing on one, so no snap starts.
        if(_closestIndex > -1) 
        {
            onTargetFound(targets[_closestIndex]);
            SnapTo(targets[_closestIndex]);
        }
    }

    public int GetBestTargetIndex() 
    {
        // Starts at -1, so an empty targets array returns -1.
        int closestDistanceIndex = -1;
        float closestDistanceSqrMagnitude = Mathf.Infinity;

        for(int i = 0; i < targets.Length; i++) 
        {
            // Squared distances avoid a square root and keep the same order. Ties keep the earlier
            // index: distances 3, 1, 1 give index 1.
            float currentDistanceSqrMagnitude = (targets[i].position - transform.position).sqrMagnitude;

            if(currentDistanceSqrMagnitude < closestDistanceSqrMagnitude) 
            {
                closestDistanceSqrMagnitude = currentDistanceSqrMagnitude;
                closestDistanceIndex = i;

                //if distance is 0, then block has already found closest element.
                if(currentDistanceSqrMagnitude == 0)
                {
                    return -1;
                }
            }
        }

        return closestDistanceIndex;
    }

    public void SnapTo(Transform t) 
    {
        // Stops every coroutine on this component, so a snap that is already running gives way to
        // the new one.
        Stop();
        StartCoroutine(ApplySnap(t));
    }

    /// <summary>
    /// Jumps straight to t without stopping a running snap, which then keeps easing toward its own
    /// target.
    /// </summary>
    public void MoveTo(Transform t) 
    {
        transform.position = t.position;
    }

    public void Stop()
    {
        StopAllCoroutines();
    }

    protected IEnumerator ApplySnap(Transform target) 
    {
        onTargetSnap(target);

        // Disabling a MonoBehaviour does not stop its coroutines, so the loop checks enabled in
        // order to end on its next step.
        while(enabled) 
        {
            transform.position = Vector3.Lerp(transform.position, target.position, accel * Time.deltaTime);

            if(snapRotation) 
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, accel * Time.deltaTime);
            }

            // Lerp only approaches the target and never reaches it, so the loop relies on Unity's
            // approximate == to end once the gap is tiny.
            if(transform.position == target.position && (!snapRotation || transform.rotation == target.rotation)) 
            {
                break;
            }

            yield return null;
        }
    }
}
