using UnityEngine;

namespace Sylevik.Core {
	/// <summary>
	/// Calls its own list of stored methods when fired.
	/// </summary>
	public class MethodTrigger : MethodTriggerBase {

		[SimpleObjectArray]
		public ObjectMethod[] methods;

		public void Fire() {
			Fire(this.methods);
		}
	}
}
