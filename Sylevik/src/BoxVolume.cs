using UnityEngine;

/// <summary>
/// A box in this object's local space, such as the volume a box-projected material reflects.
/// </summary>
public class BoxVolume : MonoBehaviour
{
    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
}
