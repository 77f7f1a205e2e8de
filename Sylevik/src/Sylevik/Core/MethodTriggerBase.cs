using UnityEngine;

namespace Sylevik.Core {
	/// <summary>
	/// Base for components that call lists of stored methods when something happens.
	/// </summary>
	public class MethodTriggerBase : MonoBehaviour {

		/// <summary>
		/// Calls each stored method in order; a null list calls nothing.
		/// </summary>
		protected void Fire(ObjectMethod[] methods) {
			if (methods == null)
				return;
			for (int i = 0; i < methods.Length; i++)
				methods[i].Invoke();
		}
	}
}
