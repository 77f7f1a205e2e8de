/*
 * Keeps the toggle state as a PlayerPrefs int under key, 1 or 0. An unset key reads as 1, so it
 * starts on.
 */
using UnityEngine;

namespace Sylevik.Core.Actions {
	public class TogglePlayerPref : ToggleBase {

		public string key;

		protected override bool GetState() {
			return PlayerPrefs.GetInt(key, 1) == 1;
		}

		protected override void SetState(bool val) {
			PlayerPrefs.SetInt(key, val ? 1 : 0);
		}
	}
}
