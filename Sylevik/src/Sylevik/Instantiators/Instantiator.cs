using UnityEngine;

namespace Sylevik.Instantiators {
    /// <summary>
    /// Makes one copy of each prefab under this transform, in order; subclasses lay them out.
    /// </summary>
    public class Instantiator : MonoBehaviour {

        /// <summary>
        /// Each copy keeps the prefab's local position, rotation and scale, now relative to this
        /// transform.
        /// </summary>
        public virtual GameObject[] Instantiate(GameObject[] prefabs) {
            GameObject[] objs = new GameObject[prefabs.Length];

            for(int i = 0; i < prefabs.Length; i++) {
                objs[i] = MonoBehaviour.Instantiate(prefabs[i]) as GameObject;
                objs[i].transform.SetParent(this.transform, false);
            }

            return objs;
        }
    }
}
