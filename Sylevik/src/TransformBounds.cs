/*
 * Keeps other transforms inside a box defined in this object's local space by center and size.
 * GetConstrainedPosition moves a transform's position into that space, and adjusts the box by the
 * transform's own extent. It then clamps each axis when the position is outside and converts the
 * result back to world space. Constrain applies that result only when the position was outside.
 */
using UnityEngine;
using Sylevik.Core.Extensions;

public class TransformBounds : MonoBehaviour 
{
    public bool reverse;
    public Vector3 center;
    public Vector3 size;

    private Bounds _bounds;
    public Bounds bounds 
    {
        get 
        {
            // The box is rebuilt from the public fields on every read, so edits to center and size
            // take effect at once.
            _bounds.center = center;
            _bounds.size = size;
            return _bounds;
        }
    }

    public Vector3 GetConstrainedPosition(Transform t, Vector3 center, Vector3 size)
    {
        bool outOfBounds;
        return GetConstrainedPosition(t, center, size, out outOfBounds);
    }

    public Vector3 GetConstrainedPosition(Transform t, Vector3 center, Vector3 size, out bool outOfBounds) 
    {
        // Works in this object's local space, the same space as the box.
        Vector3 localPosition = transform.InverseTransformPoint(t.position);
        Bounds clampedBounds = GetClampedBounds(t, center, size);

        outOfBounds = !clampedBounds.Contains(localPosition);

        if(outOfBounds) 
        {
            // Clamps each axis separately: a local x of 7 with the box spanning -5..5 becomes 5,
            // while y and z that are already inside stay unchanged.
            localPosition = Vector3.Max(localPosition, clampedBounds.min);
            localPosition = Vector3.Min(localPosition, clampedBounds.max);

            return transform.TransformPoint(localPosition);
        }
        
        //Don't change t.position by default. Reference changes will effect anything expecting
        //  to Constrain() without assigning.
        return t.position;
    }

    public bool Constrain(Transform t, Vector3 center, Vector3 size)
    {
        bool outOfBounds;
        var newPosition = GetConstrainedPosition(t, center, size, out outOfBounds);
        if(outOfBounds)
        {
            t.position = newPosition;
        }
        // Returns true when the transform was outside and has been moved.
        return outOfBounds;
    }

    private Bounds GetClampedBounds(Transform t, Vector3 center, Vector3 size) 
    {
        Bounds result = bounds;

        // size and center describe the moved transform's extent in its own space. TransformPoint
        // applies its position, rotation and scale, so the offsets below change with them.
        if(reverse)  
        {
            // Reverse keeps a larger transform covering the box. With t unrotated at unit scale,
            // size 20 against a box of 10 leaves a range of 10 for its position.
            result.size = t.TransformPoint(size) - t.position - result.size;
        }
        else 
        {
            // Expand adds the vector to the box size. With t unrotated at unit scale and size
            // (2,2,2), the vector is (-2,-2,-2), so a box 10 wide shrinks to 8 and an object that
            // wide fits inside.
            result.Expand(t.position - t.TransformPoint(size));
        }

        // Moves the box against the transform's center offset: with t unrotated at unit scale,
        // center (1,0,0) shifts it by (-1,0,0).
        result.center += t.position - t.TransformPoint(center);
        return result;
    }

    void OnDrawGizmos() 
    {
        // The gizmos draw the unadjusted box in this object's local space.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.cyan.WithAlpha(0.125f);
        Gizmos.DrawWireCube(center, size);
    }

    void OnDrawGizmosSelected() 
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(center, size);
    }
}
