/*
 * Each late update keeps the transform inside a box given by center and size through
 * TransformBounds. AdjustSize fits that box to world-space points converted into this object's
 * local space, then shifts it and pads it. The gizmos draw both the box and the last fitted bounds
 * in local space.
 */
using UnityEngine;

public class ConstrainTransform : MonoBehaviour
{
    public TransformBounds bounds;
    public Vector3 center, size;

    void LateUpdate()
    {
        bounds.Constrain(transform, center, size);
    }

    private Bounds _b;

    void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(center, size);
        Gizmos.DrawWireCube(_b.center, _b.size);
    }

    public void AdjustSize(Vector3[] points, Vector3 offset, Vector3 border)
    {
        // A default Bounds starts at the origin with zero size, so the fitted box always contains
        // the local origin.
        var b = new Bounds();
        foreach (var point in points)
        {
            b.Encapsulate(transform.InverseTransformPoint(point));
        }
        _b = b;
        AdjustSize(b, offset, border);
    }

    public void AdjustSize(Bounds bounds, Vector3 offset, Vector3 border)
    {
        center = bounds.center + offset;
        // The border is added to the full size, so half of it lands on each side.
        size = bounds.size + border;
    }
}
