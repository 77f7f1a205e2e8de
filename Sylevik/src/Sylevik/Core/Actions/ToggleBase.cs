using UnityEngine;

namespace Sylevik.Core.Actions {
	/// <summary>
	/// Base class for toggles that provides events and the ability to invoke them immediately on Start.
	/// </summary>
	public abstract class ToggleBase : MonoBehaviour, ITogglable {

		protected abstract bool GetState();
		protected abstract void SetState(bool val);

		/// <summary>
		/// Invoked whenever the state is changed.
		/// </summary>
		public event System.Action<bool> onToggle = delegate { };
		/// <summary>
		/// Determines whether onToggle will be invoked immediately during Start.
		/// </summary>
		public bool checkOnStart = true;

		/// <summary>
		/// The toggled state.
		/// </summary>
		/// <value><c>true</c> if state; otherwise, <c>false</c>.</value>
		public virtual bool state { 
			get { return GetState(); }
			set {
				// Setting an equal value does nothing, so onToggle fires only on a real change.
				if (this.state != value) {
					SetState(value);
					// Reports the state read back after setting, in case the store did not accept
					// the value.
					OnToggle(this.state);
				}
			}
		}

		protected void OnToggle(bool state) {
			this.onToggle(state);
		}

		protected virtual void Start() {
			// Raised even though nothing changed, so listeners start in step with the stored
			// state.
			if (this.checkOnStart)
				OnToggle(this.state);
		}

		[ContextMenu("Set True")]
		public void SetTrue() {
			this.state = true;
		}

		[ContextMenu("Set False")]
		public void SetFalse() {
			this.state = false;
		}

		public void Toggle() {
			this.state = !this.state;
		}
	}
}
