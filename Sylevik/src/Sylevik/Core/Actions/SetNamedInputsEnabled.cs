/*
 * Applies one enabled state to each path in the paths array, in order, through
 * NamedInput.SetEnabled. Run takes the stored enable flag, while Enable and Disable fix it.
 */
using UnityEngine;

namespace Sylevik.Core.Actions {
	public class SetNamedInputsEnabled : MonoBehaviour {

		[SimpleObjectArray]
		public string[] paths;
		public bool enable;

		public void Run() {
			Run(this.enable);
		}

		public void Enable() {
			Run(true);
		}

		public void Disable() {
			Run(false);
		}

		public void Run(bool enabled) {
			for(int i = 0; i < this.paths.Length; i++) {
				Sylevik.UserInput.NamedInput.SetEnabled(this.paths[i], enabled);
			}
		}
	}
}
