/*
 * Places the object on the curve at parameter t, in edit mode too. Setting t moves the object at
 * once, and continuousUpdate places it again every late update. For B-spline curves with rotate
 * on, the object also faces along the vector returned with the point, using the up hint.
 */
using UnityEngine;

namespace Sylevik.Curves
{
    [ExecuteInEditMode]
    public class AttachToCurve : MonoBehaviour
    {
        public CurveObject curveObject;
        public Curve curve
        {
            get
            {
                return curveObject != null? curveObject.curve : null;
            }
        }
        public bool continuousUpdate;

        /// <summary>
        /// Inspector edits to this field bypass the setter, so they show only at the next Start or
        /// continuous update.
        /// </summary>
        [UnityEngine.SerializeField]
        private float _t = 0;
        public float t
        {
            get
            {
                return _t;
            }
            set
            {
                _t = value;
                UpdatePosition();
            }
        }

        public bool rotate = true;
        public Vector3 up = Vector3.up;

        protected virtual void Start()
        {
            UpdatePosition();
        }

        void LateUpdate()
        {
            if (continuousUpdate) UpdatePosition();
        }

        public virtual void UpdatePosition()
        {
            if (curveObject != null)
            {
                // With rotate off or any other curve type, only the position is set and the
                // rotation is left as it was.
                if (rotate && curve.type == Curve.Type.BSpline)
                {
                    Vector3 v;
                    transform.position = curve.EvaluateBSpline(t, out v);
                    transform.LookAt(transform.position + v, up);
                }
                else
                {
                    transform.position = curve.Evaluate(t);
                }
            }
        }
    }
}
