/*
 * Points this object's up direction along axis every frame, overriding any other rotation changes.
 */
using UnityEngine;

public class MatchRotateToAxis : MonoBehaviour
{
    public Vector3 axis = Vector3.up;

    void Update()
    {
        transform.up = axis;
    }
}
