/*
 * A toggle whose state is the enabled flag of the named AudioManager group, read and written
 * directly through AudioManager.
 */
using UnityEngine;
using Sylevik.Audio;

namespace Sylevik.Core.Actions {
	public class ToggleAudioManager : ToggleBase {

		public string groupName;

		protected override bool GetState() {
			return AudioManager.GetEnabled(this.groupName);
		}

		protected override void SetState(bool val) {
			AudioManager.SetEnabled(this.groupName, val);
		}
	}
}
