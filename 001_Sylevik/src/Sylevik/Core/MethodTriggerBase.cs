using UnityEngine;

namespace Sylevik.Core {
	/// <summary>
	/// Base of the components that start their work from stored method calls or inspector events.
	/// </summary>
	public abstract class MethodTriggerBase : MonoBehaviour {
	}
}
