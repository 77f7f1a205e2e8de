/*
 * Sets this aim constraint's target to the main camera's transform whenever the component is
 * enabled or reset.
 */
using UnityEngine;

public class AimAtMainCamera : AimConstraint 
{
    void OnEnable()
    {
        target = Camera.main.transform;
    }

    void Reset()
    {
        target = Camera.main.transform;
    }
}
