/*
 * Fires the configured targetChangedMethods each time the linked SnapTransformGroup changes its
 * lead, listening only while this component is enabled.
 */
using UnityEngine;
using Sylevik.Core;

public class SnapTransformGroupTrigger : MethodTriggerBase 
{
    public SnapTransformGroup snapper;

    [SimpleObjectArray]
    public ObjectMethod[] targetChangedMethods;

    private void OnEnable() 
    {
        snapper.onTargetChange += TargetChange;
    }

    private void OnDisable() 
    {
        snapper.onTargetChange -= TargetChange;
    }

    private void TargetChange(Transform target) 
    {
        // The new lead passed in is not used; only the change itself matters.
        Fire(targetChangedMethods);
    }
}
