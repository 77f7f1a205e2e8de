/*
 * Evaluates a serializable curve of control points at a normalized progress t from 0 to 1, as
 * Catmull-Rom, B-spline or linear. The instance evaluators get their points from GetPoints, which
 * uses node world positions, pts mapped from spaceTransform's local space, or pts as given. They
 * then pass those points to static evaluators that can also be called on their own. Most static
 * evaluators turn t into a segment index and fraction, wrapping indices for closed curves and
 * clamping them for open ones. The B-spline one instead locates t in a knot vector that is rebuilt
 * on each call.
 */
using UnityEngine;


namespace Sylevik.Curves {
    [System.Serializable]
    public class Curve {

        public static bool debug = false;

        public enum Type {
            CatmullRom,
            BSpline,
            Linear
        }

        public Type type = Type.CatmullRom;

        public Vector3[] pts = new Vector3[0];

        // tension in a catmull-rom curve
        public float tension = 0.5f;

        // checks if the curve is closed
        public bool closed = false;

        // handles if the curve is in a different parent space
        public bool useNodes = false;
        /// <summary>
        /// With useNodes set and a non-empty nodes array, node world positions replace pts;
        /// otherwise a set spaceTransform makes pts its local coordinates.
        /// </summary>
        public Transform spaceTransform;
        public Transform[] nodes;

        /// <summary>
        /// Overwritten on every EvaluateBSpline(t) call.
        /// </summary>
        public float[] kv; // knots (only used for bspline)

        /// <summary>
        /// Segment count is the point count minus one for an open curve, and equal to the point
        /// count for a closed one, whose last point joins the first.
        /// </summary>
        public int spans {
            get {
                return (useNodes && nodes != null && nodes.Length > 0 ? nodes.Length : pts.Length) - (closed ? 0 : 1);
            }
        }

        /// <summary>
        /// Sums the straight control polygon from GetPoints, not the evaluated curve; a closed
        /// curve adds the edge from the last point to the first.
        /// </summary>
        public float Length() {
            Vector3[] pts = GetPoints();
            float length = 0;
            for(int i = 1; i < pts.Length; i++) {
                length += (pts[i] - pts[i-1]).magnitude;
            }
            if(closed) length += (pts[pts.Length-1] - pts[0]).magnitude;
            return length;
        }

        /// <summary>
        /// With neither nodes nor spaceTransform in use, the pts array itself is returned, so
        /// writing into the result changes the curve.
        /// </summary>
        public Vector3[] GetPoints() {
            if(useNodes && nodes != null && nodes.Length > 0) {
                Vector3[] positions = new Vector3[nodes.Length];
                for(int i = 0; i < positions.Length; i++) {
                    positions[i] = nodes[i].position;
                }
                return positions;
            }
            if(spaceTransform != null) {
                Vector3[] points = new Vector3[pts.Length];
                for(int i = 0; i < points.Length; i++) {
                    points[i] = spaceTransform.TransformPoint(pts[i]);
                }
                return points;
            }
            return pts;
        }

        /// <summary>
        /// Searches raw pts, not GetPoints, so point must be in pts' own space; returns -1 when pts
        /// is empty and the first index on ties.
        /// </summary>
        public int GetIndexClosestToPoint(Vector3 point) {
            int closestIndex = -1;
            float closestDistance = Mathf.Infinity;
            for(int i = 0; i < pts.Length; i++) {
                float d = Vector3.Distance(point, pts[i]);
                if(d < closestDistance) {
                    closestDistance = d;
                    closestIndex = i;
                }
            }
            return closestIndex;
        }

        // Warning, very inneficient
        //   try using segments / 4 for a close approximation
        public float GetProgressAtPoint(Vector3 point, int segments = 100) {
            // At least two samples keep segments - 1 nonzero; samples include both ends, e.g. 5
            // tests t = 0, 0.25, 0.5, 0.75 and 1.
            if(segments < 2) segments = 2;
            float closestProgress = 0;
            float closestDistance = Mathf.Infinity;
            for(int i = 0; i < segments; i++) {
                float p = i / (float)(segments-1);
                float d = Vector3.Distance(Evaluate(p), point);
                if(d < closestDistance) {
                    closestDistance = d;
                    closestProgress = p;
                }
            }
            return closestProgress;
        }

        public Vector3 Evaluate(float t) {
            switch(type) {
                case Type.CatmullRom:
                    return EvaluateCatmullRom(t);
                case Type.BSpline:
                    return EvaluateBSpline(t);
                case Type.Linear:
                    return EvaluateLinear(t);
                default:
                    return EvaluateCatmullRom(t);
            }
        }

        public Vector3 EvaluateCatmullRom(float t) {
            return EvaluateCatmullRom(GetPoints(), t, tension, closed);
        }

        public Vector3 EvaluateBSpline(float t) {
            Vector3 derivative;
            return EvaluateBSpline(t, out derivative);
        }
        public Vector3 EvaluateBSpline(float t, out Vector3 derivative) {
            
            Vector3[] pts = GetPoints();
            // handle knots
            kv = new float[pts.Length + (closed ? 5 : 2)];
            // Open curves get three leading zeros, then knots rising by one until three from the
            // end, then repeats: 4 points give [0,0,0,1,1,1]. Closed curves rise by one at every
            // entry after the first: 4 points give 0 to 8.
            for(int i = 0; i < kv.Length; i++) {
                if(i < (closed ? 1 : 3)) {
                    kv[i] = 0;
                } else {
                    kv[i] = kv[i-1];
                    if(i <= kv.Length - (closed ? 1 : 3)) kv[i]++;
                }
            }

            return EvaluateBSpline(GetPoints(), kv, t, closed, out derivative);
        }

        public Vector3 EvaluateLinear(float t) {
            return EvaluateLinear(GetPoints(), t, closed, Sylevik.Math.Interpolate.Linear);
        }

        public static Vector3 EvaluateCatmullRom(Vector3[] pts, float t, float tension, bool closed) {
            int len = pts.Length;
            int count = len - (closed ? 0 : 1);

            // With 4 open points count is 3, so t = 0.5 gives p = 1, u = 0.5 and points 0 to 3; t
            // = 1 gives p = 3, u = 0 and the last point. Closed curves wrap, so t = 1 lands on
            // point 0.
            float u = t * count % 1;
            int p = (int)(t * count);

            int p0 = p - 1;
            int p1 = p;
            int p2 = p + 1;
            int p3 = p + 2;

            if(closed) {
                p0 = (p0 + len) % len;
                p1 = p1 % len;
                p2 = p2 % len;
                p3 = p3 % len;
            } else {
                p0 = Mathf.Max(p0, 0);
                p2 = Mathf.Min(p2, len - 1);
                p3 = Mathf.Min(p3, len - 1);
            }

            return EvaluateCatmullRom(pts[p0], pts[p1], pts[p2], pts[p3], u, tension);
        }

        /// <summary>
        /// At u = 0 the weights reduce to p1 alone and at u = 1 to p2 alone, so the curve passes
        /// through the middle two points.
        /// </summary>
        public static Vector3 EvaluateCatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u, float t) {
            float uu = u * u;
            float uuu = uu * u;
            float twoT = 2 * t;
            return p0 * (-t * uuu + twoT * uu - t * u)
                + p1 * ((2 - t) * uuu + (t - 3) * uu + 1)
                + p2 * ((t - 2) * uuu + (3 - twoT) * uu + t * u)
                + p3 * (t * uuu - t * uu);
        }

        /// <summary>
        /// Works on a copy: each pass k moves vecs[i] toward vecs[i+1] per component through
        /// interp, given the start and the difference, and after pts.Length - 1 passes vecs[0]
        /// holds the result.
        /// </summary>
        public static Vector3 EvaluateBezier(Vector3[] pts, float t, Sylevik.Math.Interpolate.Function interp) {
            Vector3[] vecs = new Vector3[pts.Length];

            for(int i = 0; i < pts.Length; i++) {
                vecs[i] = pts[i];
            }
            for(int k = vecs.Length - 1; k > 0; k--) {
                for(int i = 0; i < k; i++) {
                    vecs[i].x = interp(vecs[i].x, vecs[i+1].x - vecs[i].x, t);
                    vecs[i].y = interp(vecs[i].y, vecs[i+1].y - vecs[i].y, t);
                    vecs[i].z = interp(vecs[i].z, vecs[i+1].z - vecs[i].z, t);
                }
            }
            return vecs[0];
        }

        public static Vector3 EvaluateBezier3(Vector3[] pts, float t, bool closed) {
            int len = pts.Length;
            int count = len - (closed ? 0 : 1);

            // Same index selection as the Catmull-Rom version, but the four points act as Bezier
            // controls, so a segment starts at pts[p0] and ends at pts[p3].
            float u = t * count % 1;
            int p = (int)(t * count);

            int p0 = p - 1;
            int p1 = p;
            int p2 = p + 1;
            int p3 = p + 2;

            if(closed) {
                p0 = (p0 + len) % len;
                p1 = p1 % len;
                p2 = p2 % len;
                p3 = p3 % len;
            } else {
                p0 = Mathf.Max(p0, 0);
                p2 = Mathf.Min(p2, len - 1);
                p3 = Mathf.Min(p3, len - 1);
            }

            return EvaluateBezier3(pts[p0], pts[p1], pts[p2], pts[p3], u);
        }

        public static Vector3 EvaluateBezier3(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
            float u = 1 - t;
            return p0 * u * u * u + p1 * 3 * u * u * t + p2 * 3 * u * t * t + p3 * t * t * t;
        }

        public static Vector3 EvaluateBSpline(Vector3[] cp, float[] kv, float u, bool closed, out Vector3 derivative) {
            // shift u over depending on curve type
            float phi = u * kv[kv.Length - (closed ? 5 : 3)] + (closed ? 2 : 0);

            int k = 0;

            // If no span holds phi, as at u = 1 when phi equals the last knot, k stops at the
            // final index and the clamps below pull it back.
            for(k = 0; k < kv.Length; k++) {
                if(k == kv.Length - 1) break; // exit loop at end
                if(kv[k] <= phi && phi < kv[k+1]) {
                    break;
                }
            }

            // k stays at least 2 so k-2 is valid; open curves cap it at kv.Length - 4 so k+3 and
            // cp[k+1] stay in range. With 4 open points, phi equals u and k is always 2.
            if(k < 2) k = 2;
            if(!closed) {
                if(k > kv.Length - 4) k = kv.Length - 4;
            }

            float k0 = kv[k-2];
            float k1 = kv[k-1];
            float k2 = kv[k];
            float k3, k4, k5;
            if(!closed) {
                k3 = kv[k+1];
                k4 = kv[k+2];
                k5 = kv[k+3];
            } else {
                // Closed indices wrap: with 4 points kv is 0 to 8, phi runs from 2 to 6, and u =
                // 0.5 gives k = 4 and points 2, 3, 0, 1.
                k3 = kv[(k+1) % kv.Length];
                k4 = kv[(k+2) % kv.Length];
                k5 = kv[(k+3) % kv.Length];
            }
            
            // evaluate knot
            Vector3 p0, p1, p2, p3;
            if(!closed) {
                p0 = cp[k-2];
                p1 = cp[k-1];
                p2 = cp[k];
                p3 = cp[k+1];
            } else {
                p0 = cp[(k-2) % cp.Length];
                p1 = cp[(k-1) % cp.Length];
                p2 = cp[(k) % cp.Length];
                p3 = cp[(k+1) % cp.Length];
            }

            // These are repeating parts of equation
            float t0 = k0 - k2;
            float t1 = k1 - k2;
            float t2 = k3 - k2;
            float t3 = k4 - k2;
            float t4 = k5 - k2;

            float a1 = 1f / (t2 * (t2 - t1) * (t2 - t0));
            float a2 = 1f / (t2 * (t2 - t1) * (t3 - t1));
            float a3 = 1f / (t2 * t3 * (t3 - t1));
            float a4 = 1f / (t2 * t3 * t4);

            // [A] matrix setup
            Matrix4x4 A = new Matrix4x4();
            A[0 , 0] = -a1;
            A[0 , 1] = a1 + a2 + a3;
            A[0 , 2] = -(a2 + a3 + a4);
            A[0 , 3] = a4;
            A[1 , 0] = t2 * a1 * 3;
            A[1 , 1] = -((t2 + t2 + t0) * a1 + (t2 + t3 + t1) * a2 + (t3 + t3) * a3);
            A[1 , 2] = (t1 + t1 + t2) * a2 + (t1 + t3) * a3 + t4 * a4;
            A[1 , 3] = 0;
            A[2 , 0] = -(t2 * t2 * a1 * 3);
            A[2 , 1] = (t2 + t0 + t0) * t2 * a1 + (t2 * t3 + (t2 + t3) * t1) * a2 + t3 * t3 * a3;
            A[2 , 2] = -(((t1 + t2 + t2) * a2 + t3 * a3) * t1);
            A[2 , 3] = 0;
            A[3 , 0] = t2 * t2 * t2 * a1;
            A[3 , 1] = -((t2 * t0 * a1 + t3 * t1 * a2) * t2);
            A[3 , 2] = t1 * t1 * t2 * a2;
            A[3 , 3] = 0;

            Matrix4x4 cpMatrix = new Matrix4x4();
            cpMatrix.SetRow(0, p0);
            cpMatrix.SetRow(1, p1);
            cpMatrix.SetRow(2, p2);
            cpMatrix.SetRow(3, p3);

            float uOff = phi - kv[k];

            // cpMatrix rows hold the points, so the transposed product times (uOff^3, uOff^2,
            // uOff, 1) gives the position, and times (3uOff^2, 2uOff, 1, 0) gives the derivative
            // with respect to phi.
            Matrix4x4 eqnMatrix = (A * cpMatrix).transpose;

            Vector4 uMatrix = eqnMatrix * new Vector4(uOff * uOff * uOff, uOff * uOff, uOff, 1.0f);
            derivative = eqnMatrix * new Vector4(3 * uOff * uOff, 2 * uOff, 1, 0.0f);
            return uMatrix;
        }

        public static Vector3 EvaluateLinear(Vector3[] pts, float t, bool closed, Sylevik.Math.Interpolate.Vector3Function interp) {
            int len = pts.Length;
            int count = len - (closed ? 0 : 1);

            // Open curves clamp only the upper index, so t = 1 returns the last point; closed
            // curves wrap, so the last segment runs back to pts[0].
            float u = t * count % 1;
            int p = (int)(t * count);

            int p0 = p;
            int p1 = p + 1;

            if(closed) {
                p0 = p0 % len;
                p1 = p1 % len;
            } else {
                p1 = Mathf.Min(p1, len - 1);
            }

            return EvaluateLinear(pts[p0], pts[p1], u, interp);
        }

        /// <summary>
        /// interp receives the start value and the change b - a.
        /// </summary>
        public static Vector3 EvaluateLinear(Vector3 a, Vector3 b, float t, Sylevik.Math.Interpolate.Vector3Function interp) {
            return interp(a, b - a, t);
        }
    }
}
