/*
 * Swaps a GameObject for a new instance of a prefab. The instance takes the old object's parent
 * and, if requested, its position, rotation and scale, and then the old object is destroyed.
 */
using UnityEngine;

namespace Sylevik.Core.Actions {
	public class ReplaceWithPrefab : MonoBehaviour {

		public ResourceProxy prefabResource;
		public GameObject prefab;
		public bool copyTranslate;
		public bool copyRotate;
		public bool copyScale;
		public bool destroyImmediate = true;

		public void Run() {
			// The loaded prefab is kept in the prefab field, so the resource is loaded only on the
			// first Run.
			if (this.prefab == null)
				this.prefab = this.prefabResource.Load<GameObject>();
			Replace(this.gameObject, this.prefab, copyTranslate, copyRotate, copyScale, this.destroyImmediate);
		}

		public static GameObject Replace(GameObject target, GameObject prefab, bool copyTranslate = false, bool copyRotate = false, bool copyScale = false, bool destroyImmediate = true) {
			Transform t = target.transform;
			GameObject go = Object.Instantiate(prefab) as GameObject;
			go.transform.parent = t.parent;
			if (copyTranslate)
				go.transform.position = t.position;
			if (copyRotate)
				go.transform.rotation = t.rotation;
			if (copyScale)
				go.transform.localScale = t.localScale;
			if (destroyImmediate)
				Object.DestroyImmediate(target);
			else
				Object.Destroy(target);
			return go;
		}
	}
}
