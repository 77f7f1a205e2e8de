/*
 * Static gizmo drawing helpers: colliders dispatched by exact type, axis crosses, arcs built from
 * short segments, rectangles, circles and wedges. Some variants size a shape to a requested area.
 * Shapes are drawn with DrawWireArc and Gizmos.DrawLine in whatever Gizmos.matrix is current. Only
 * the collider helpers set that matrix, and they leave it changed.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GizmoUtils
{
    /// <summary>
    /// Arc step length in radians on the unit circle; a full circle comes out as about 628
    /// segments.
    /// </summary>
    public static float segmentLen = 0.01f;
    
    delegate void ColliderDrawer(Collider col, bool applyMatrix);
    
    /// <summary>
    /// Lookup is by exact type, so a subclass of either collider falls back to DrawBounds.
    /// </summary>
    static Dictionary<System.Type, ColliderDrawer> _colliderDrawers = new Dictionary<System.Type, ColliderDrawer>(){
        {typeof(BoxCollider),(c,applyMatrix)=>DrawBoxCollider(c as BoxCollider, applyMatrix)},
        {typeof(SphereCollider),(c,applyMatrix)=>DrawSphereCollider(c as SphereCollider, applyMatrix)},
    };
    
    public static void DrawCollider(GameObject go, bool applyMatrix=true) {
        DrawCollider(go.GetComponent<Collider>(), applyMatrix);
    }
    
    public static void DrawCollider(Collider col, bool applyMatrix=true) {
        if ( col != null ) {
            var t = col.GetType();
            if ( _colliderDrawers.ContainsKey(t) ) {
                _colliderDrawers[t](col, applyMatrix);
            }
            else {
                // Collider.bounds is in world space, so DrawBounds resets the matrix to identity.
                DrawBounds(col.bounds, applyMatrix);
            }
        }
    }
    
    public static void DrawBoxCollider(BoxCollider box, bool applyMatrix=true) {
        if ( applyMatrix ) {
            Gizmos.matrix = box.transform.localToWorldMatrix;
        }
        Gizmos.DrawWireCube(box.center, box.size);
    }
    
    public static void DrawSphereCollider(SphereCollider sphere, bool applyMatrix=true) {
        if ( applyMatrix ) {
            var tx = sphere.transform;
            var scale = tx.lossyScale;
            // Uses the largest lossy-scale axis for all three axes so the sphere stays round; for
            // example, scale (1,3,2) draws at a uniform 3.
            Vector3 ballScale = Mathf.Max(new float[]{scale.x, scale.y, scale.z}) * Vector3.one;
            Gizmos.matrix = Matrix4x4.TRS(tx.position, tx.rotation, ballScale);
        }
        
        Gizmos.DrawWireSphere(sphere.center, sphere.radius);
    }
    
    public static void DrawBounds(Bounds b, bool applyMatrix=true) {
        if ( applyMatrix ) {
            Gizmos.matrix = Matrix4x4.identity;
        }
        Gizmos.DrawWireCube(b.center, b.size);
    }
    
    public static void DrawAxis(Vector3 pt, float size) {
        var a = new Vector3(pt.x - size, pt.y, pt.z);
        var b = new Vector3(pt.x + size, pt.y, pt.z);
        
        var c = new Vector3(pt.x, pt.y + size, pt.z);
        var d = new Vector3(pt.x, pt.y - size, pt.z);
        
        var e = new Vector3(pt.x, pt.y, pt.z + size);
        var f = new Vector3(pt.x, pt.y, pt.z - size);
        
        Gizmos.DrawLine(a,b);
        Gizmos.DrawLine(c,d);
        Gizmos.DrawLine(f,e);
    }
    
    public static void DrawWireArc (Vector3 center, Vector3 normal, Vector3 from, float angle, float radius)
    {
        // The segment count is the unit-circle arc length divided by segmentLen. For example, 90
        // degrees gives 1.5708/0.01 ≈ 157 steps of about 0.573 degrees each. inc keeps the sign of
        // angle, so a negative angle sweeps the other way.
        float abs = Mathf.Abs(angle) * Mathf.Deg2Rad;
        float len = abs / segmentLen;
        float inc = angle / len;
        
        Vector3 start = from.normalized;
        
        from.Normalize();
        
        for ( float i = 0; i < len-1; i+=1.0f ) {
            var q = Quaternion.AngleAxis(inc, normal);
            var to = q * from;
            
            Gizmos.DrawLine(center + from * radius, center + to * radius);
            from = to;
        }
        
        // The closing segment ends on the exactly rotated start vector, so rounding in the stepped
        // rotation leaves no gap at the end.
        var last = Quaternion.AngleAxis(angle, normal) * start;
        Gizmos.DrawLine(center + from * radius, center + last * radius);
    }
    
    public static void DrawWireRectangle(Vector3 center, Vector3 normal, Vector3 forward, Vector2 extents)
    {
        // The side axis is perpendicular to both forward and normal. extents.x is the half-width
        // along it and extents.y the half-length along forward.
        Vector3 a = Vector3.Cross(forward, normal).normalized * extents.x;
        forward = forward.normalized  * extents.y;

        Gizmos.DrawLine(center + forward - a, center + forward + a);
        Gizmos.DrawLine(center - forward - a, center - forward + a);
        Gizmos.DrawLine(center - forward + a, center + forward + a);
        Gizmos.DrawLine(center + forward - a, center - forward - a);
    }
    
    public static void DrawWireSquare(Vector3 center, Vector3 normal, Vector3 forward, float size)
    {
        // Halving size gives half-extents, so each side of the square equals size.
        DrawWireRectangle(center, normal, forward, Vector2.one * size * 0.5f);
    }
    
    public static void DrawWireSquareWithArea(Vector3 center, Vector3 normal, Vector3 forward, float area)
    {
        DrawWireSquare(center, normal, forward, Mathf.Sqrt(area));
    }
    
    public static void DrawWireCircle(Vector3 center, Vector3 normal, float radius)
    {
        // Any vector perpendicular to normal can serve as the start. The up fallback covers a
        // normal parallel to forward, where the first cross product is zero.
        Vector3 forward = Vector3.Cross(normal, Vector3.forward);
        if (forward == Vector3.zero)
            forward = Vector3.Cross(normal, Vector3.up);
        DrawWireArc(center, normal, forward, 360, radius);
    }
    
    public static void DrawWireCircleWithArea(Vector3 center, Vector3 normal, float area)
    {
        // Solves area = πr²; for example, area 3.1416 gives radius 1.
        float radius = Mathf.Sqrt(area/Mathf.PI);
        DrawWireCircle(center, normal, radius);
    }
    
    public static void DrawWireWedge(Vector3 center, Vector3 normal, Vector3 from, float angle, float innerRad, float outerRad)
    {
        DrawWireArc(center, normal, from, angle, innerRad);
        DrawWireArc(center, normal, from, angle, outerRad);

        from.Normalize();

        Gizmos.DrawLine(center + from * innerRad, center + from * outerRad);
        
        Vector3 to = Quaternion.AngleAxis(angle, normal) * from;
        Gizmos.DrawLine(center + to * innerRad, center + to * outerRad);
    }
    
    public static void DrawWireWedge(Vector3 center, Vector3 normal, Vector3 from, float angle, float radius)
    {
        DrawWireArc(center, normal, from, angle, radius);

        from.Normalize();

        Gizmos.DrawLine(center, center + from * radius);
        
        Vector3 to = Quaternion.AngleAxis(angle, normal) * from;
        Gizmos.DrawLine(center, center + to * radius);
    }
    
    public static void DrawWireWedgeWithArea(Vector3 center, Vector3 normal, Vector3 forward,  float angle, float area)
    {
        forward.Normalize();
        // Starts half the angle before forward so the wedge is centred on it.
        Vector3 fromVector = Quaternion.AngleAxis(-0.5f * angle, normal) * forward;
        float angleRad = angle * Mathf.Deg2Rad;
        
        // An angle of zero or less falls back to a square of the same area.
        if (angle <= 0.0f) {
            DrawWireSquareWithArea(center, normal, forward, area);
        }
        else if (angle < 180f) {
            // Keeps the band depth (outer minus inner radius) equal to circumference. The inner
            // radius shrinks from very large at small angles to 0 at 180 degrees, so the shape
            // moves from a square toward a half disc. For example, 90 degrees and area 1 give a
            // depth of about 0.905 and an inner radius of about 0.288.
            float circumference = Mathf.Sqrt(area * Mathf.Lerp(1.0f, 2.0f / Mathf.PI, angle / 180.0f));
            float radius = circumference / angleRad - circumference / Mathf.PI;
            float outerRadius = circumference + radius;
            // Moves the arc centre back by the inner radius plus half the depth, so the middle of
            // the band sits on center.
            float origin = radius + 0.5f * circumference;
            DrawWireWedge(center - forward * origin, normal, fromVector, angle, radius, outerRadius);
        }
        else if (angle < 360f) {
            // Solves sector area = angle·r²/2 for r. origin moves the apex back by half the radius
            // at 180 degrees, easing to zero at 360.
            float radius = Mathf.Sqrt(area * 2.0f / angleRad);
            float origin = radius * 0.5f * (1.0f - (angle - 180f) / 180f);
            DrawWireWedge(center - forward * origin, normal, fromVector, angle, radius);
        }
        else {
            DrawWireCircleWithArea(center, normal, area);
        }
    }
    
    public static void DrawWireCubeLocalSpace(Bounds bounds)
    {
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }

    public static void DrawWireCubeWorldSpace(Bounds bounds, Transform transform)
    {
        // Transforms only the min and max corners; SetMinMax then recomputes the centre and size
        // from them.
        bounds.SetMinMax(transform.TransformPoint(bounds.min), transform.TransformPoint(bounds.max));
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }
}
