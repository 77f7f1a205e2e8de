/*
 * Destroys its own GameObject at once when it wakes.
 */
using UnityEngine;

namespace Sylevik.Debugging {

	public class DebugObject : MonoBehaviour {

		private void Awake() {
			DestroyImmediate(gameObject);
		}
	}

}
