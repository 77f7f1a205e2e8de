/*
 * Clones each prefab under this object, placing it along a CurveObject's curve, and defers to the
 * base Instantiator when no curve object is set.
 */
using UnityEngine;

using Sylevik.Curves;

namespace Sylevik.Instantiators {
    public class CurveInstantiator : Instantiator {

        public CurveObject curveObject;

        public override GameObject[] Instantiate(GameObject[] prefabs) {
            if(curveObject == null) {
                return base.Instantiate(prefabs);
            } else {
                GameObject[] instances = new GameObject[prefabs.Length];

                for(int i = 0; i < prefabs.Length; i++) {
                    instances[i] = MonoBehaviour.Instantiate(prefabs[i]) as GameObject;

                    Transform tr = instances[i].transform;
                    Quaternion r = tr.rotation;
                    Vector3 s = tr.localScale;

                    tr.parent = this.transform;

                    // Progress i / count never reaches 1: four prefabs get t = 0, 0.25, 0.5 and
                    // 0.75, and each evaluated point becomes a local position.
                    tr.localPosition = curveObject.curve.Evaluate(((float)i / (float)prefabs.Length));
                    tr.localRotation = r;
                    tr.localScale = s;
                }

                return instances;
            }
        }
    }
}
