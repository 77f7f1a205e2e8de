using UnityEngine;

namespace Sylevik.Core.Actions {
	/// <summary>
	/// Attaches to another toggle component, but overrides its state property.
	/// </summary>
	public class ToggleDelegate : ToggleBase {

		/// <summary>
		/// The other ToggleBase which we are delegating to
		/// </summary>
		public ToggleBase other;

		/// <summary>
		/// Override's ToggleBase's state property to get or set it on our other delegate field.
		/// </summary>
		/// <value><c>true</c> if state; otherwise, <c>false</c>.</value>
		public override bool state { 
			get { return GetState(); }
			set {
				// onToggle is not raised here; it arrives through OtherToggled when the other
				// toggle changes.
				if (this.state != value)
					SetState(value);
			}
		}

		void OnEnable() {
			if (this.other != null) {
				// Make sure we haven't already attached a delegate.
				this.other.onToggle -= OtherToggled;
				this.other.onToggle += OtherToggled;
			}
		}

		void OnDisable() {
			if (this.other != null) {
				this.other.onToggle -= OtherToggled;
			}
		}

		private void OtherToggled(bool state) {
			OnToggle(state);
		}

		protected override bool GetState() {
			// A toggle pointing at itself reads false, which avoids endless recursion.
			if (this.other != null && this.other != this)
				return this.other.state;
			else
				return false;
		}

		protected override void SetState(bool val) {
			// As in GetState, a toggle pointing at itself is left alone.
			if (this.other != null && this.other != this)
				this.other.state = val;
		}

		public void FindInChildren() {
			if (this.other != null)
				this.other.onToggle -= OtherToggled;
			// Takes the first direct child with a ToggleBase; grandchildren are not searched.
			foreach(Transform t in this.transform) {
				this.other = t.GetComponent<ToggleBase>();
				if (this.other != null)
					break;
			}
			// Subscribes even while disabled; OnEnable removes first, so no duplicate results.
			if (this.other != null)
				this.other.onToggle += OtherToggled;
		}
	}
}
