/*
 * Component that exposes a serialized Curve for other objects to reference.
 */
using UnityEngine;

namespace Sylevik.Curves {
    public class CurveObject : MonoBehaviour {

        [SerializeField] public Curve curve;
    }

}
