/*
 * Lets one GameObject stand in for another. If it carries a DelegateObject with a target, lookups
 * return the target, or the target's component, instead of the object itself.
 */
using UnityEngine;

namespace Sylevik.Core {
	public class DelegateObject : MonoBehaviour {

		public GameObject target;

		public static GameObject GetGameObject(GameObject go) {
			var c = go.GetComponent<DelegateObject>();
			if (c != null && c.target != null)
				return c.target;
			return go;
		}

		public static T GetComponent<T>(GameObject go) where T : MonoBehaviour {
			var c = go.GetComponent<DelegateObject>();
			if (c != null && c.target != null)
				return c.target.GetComponent<T>();
			return go.GetComponent<T>();
		}
	}
}
