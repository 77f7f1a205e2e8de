using UnityEngine;
using Sylevik.Core.Extensions;

namespace Sylevik.Core.Actions {

	/// <summary>
	/// A utility class providing methods for enabling, disabling, and destroying behaviours.
	/// </summary>
	public class BehaviourActions : MonoBehaviour {

		/// <summary>
		/// Whether methods will be applied to this behaviour alone, or to its target list.
		/// </summary>
		public bool targetThisObject = true;
		/// <summary>
		/// A list of targets that will be operated on if targetThisObject is false.
		/// </summary>
		public Behaviour[] targets;

		/// <summary>
		/// Enables this behaviour or its target list.
		/// </summary>
		public void Enable() {
			this.SetEnabled(true);
		}

		/// <summary>
		/// Disables this behaviour or its target list.
		/// </summary>
		public void Disable() {
			this.SetEnabled(false);
		}

		/// <summary>
		/// Destroys this behaviour or its target list.
		/// </summary>
		public void Destroy() {
			// With targetThisObject true only this component is removed; the target list is left
			// alone.
			if (this.targetThisObject)
				this.Destroy(this);
			else
				this.gameObject.Destroy(this.targets);
		}

		/// <summary>
		/// Destroys this behaviour or its target list immediately.
		/// </summary>
		public void DestroyImmediate() {
			if (this.targetThisObject)
				this.DestroyImmediate(this);
			else
				this.gameObject.DestroyImmediate(this.targets);
		}

		/// <summary>
		/// Sets this behaviour or its target list to the specified enabled state.
		/// </summary>
		/// <param name="enabled">State.</param>
		public void SetEnabled(bool enabled) {
			// With targetThisObject true only this component changes and the targets array is
			// never read.
			if (this.targetThisObject)
				this.enabled = enabled;
			else
				this.SetEnabled(this.targets, enabled);
		}

		/// <summary>
		/// Enables the target behaviour.
		/// </summary>
		/// <param name="obj">Target behaviour.</param>
		public void Enable(Behaviour obj) {
			this.SetEnabled(obj, true);
		}

		/// <summary>
		/// Disables the target behaviour.
		/// </summary>
		/// <param name="obj">Target behaviour.</param>
		public void Disable(Behaviour obj) {
			this.SetEnabled(obj, false);
		}

		/// <summary>
		/// Sets the specified behaviour to the specified enabled state.
		/// </summary>
		/// <param name="b">Behaviour.</param>
		/// <param name="enabled">Value.</param>
		public void SetEnabled(Behaviour b, bool enabled) {
			b.enabled = enabled;
		}

		/// <summary>
		/// Sets all the specified behaviours to the specified enabled state.
		/// </summary>
		/// <param name="bs">List of Behaviours.</param>
		/// <param name="enabled">Value.</param>
		public void SetEnabled(Behaviour[] bs, bool enabled) {
			// A null entry throws and stops the loop, leaving earlier entries changed and later
			// ones untouched.
			for(int i = 0; i < bs.Length; i++)
				bs[i].enabled = enabled;
		}

		/// <summary>
		/// Destroys the specified behaviour.
		/// </summary>
		/// <param name="b">Targer behaviour.</param>
		public void Destroy(Behaviour b) {
			// Removal is deferred to the end of the frame, so b still answers calls for the rest
			// of it.
			Object.Destroy(b);
		}

		/// <summary>
		/// Destroys the specifiec behaviour immediately.
		/// </summary>
		/// <param name="b">Targer behaviour.</param>
		public void DestroyImmediate(Behaviour b) {
			// Removal happens at once; later code in the same frame must not touch b.
			Object.DestroyImmediate(b);
		}
	}
}
