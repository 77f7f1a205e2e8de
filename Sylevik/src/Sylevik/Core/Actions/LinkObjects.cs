/*
 * Looks up a source GameObject and a destination object, then has SetGameObjectField.SetField
 * store the GameObject in the named member of the destination. If either lookup fails, a warning
 * is logged and nothing is set.
 */
using UnityEngine;

namespace Sylevik.Core.Actions {

	public class LinkObjects : MonoBehaviour {

		public GameObjectReference sourceObject;
		public ObjectReference destObject;
		public string field;

		public void Run() {
			var go = this.sourceObject.obj;
			if (go == null) {
				Debug.LogWarning("Could not find object A", this);
				return;
			}

			var dest = this.destObject.obj;
			if (dest == null) {
				Debug.LogWarning("Could not find object B", this);
				return;
			}

			SetGameObjectField.SetField(dest, this.field, go);
		}
	}
}
