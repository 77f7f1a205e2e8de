/*
 * Passes a path and an enabled flag to NamedInput.SetEnabled. Run uses the stored enable field,
 * while Enable and Disable force true or false.
 */
using UnityEngine;

namespace Sylevik.Core.Actions {
	public class SetNamedInputEnabled : MonoBehaviour {

		public string path;
		public bool enable;

		public void Run() {
			Run(this.path, this.enable);
		}

		public void Enable() {
			Run(this.path, true);
		}

		public void Disable() {
			Run(this.path, false);
		}

		public void Run(string path, bool enabled) {
			Sylevik.UserInput.NamedInput.SetEnabled(path, enabled);
		}
	}
}
