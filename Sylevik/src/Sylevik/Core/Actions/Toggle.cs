using UnityEngine;

namespace Sylevik.Core.Actions {
	/// <summary>
	/// A simple toggle that can be set in the inspector or through script.
	/// </summary>
	public class Toggle : ToggleBase {

		[SerializeField]
		private bool _state;

		protected override bool GetState() {
			return this._state;
		}
		protected override void SetState(bool val) {
			// Only stores the value; the change event comes from ToggleBase.state.
			this._state = val;
		}
	}
}
