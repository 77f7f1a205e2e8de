/*
 * When the object wakes, destroys it at once, deactivates it, or keeps it, as action selects.
 */
using UnityEngine;

namespace Sylevik.Workflow
{
	public class PrefabEditingGroup : MonoBehaviour
	{
		public enum Action {
			Destroy,
			Disable,
			None
		}
		public Action action = Action.Destroy;

		void Awake(){
			switch (action) {
				case Action.Destroy:
					GameObject.DestroyImmediate(this.gameObject);
					break;
				case Action.Disable:
					this.gameObject.SetActive(false);
					break;
				// None lands here, so the object is left untouched.
				default:
					break;
			}
		}
	}
}
