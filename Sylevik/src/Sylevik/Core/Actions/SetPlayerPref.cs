/*
 * Writes a string PlayerPrefs entry under the stored key, from the val field or an argument, and
 * logs both. SetInt takes its own key and an int.
 */
using UnityEngine;

namespace Sylevik.Core.Actions {

	public class SetPlayerPref : MonoBehaviour {

		public string key;
		public string val;

		public void Run() {
			PlayerPrefs.SetString(this.key, this.val);
			Debug.Log("Set Player Pref: \"" + this.key + "\" = \"" + this.val + "\"");
		}

		public void Run(string val) {
			PlayerPrefs.SetString(this.key, val);
			Debug.Log("Set Player Pref: \"" + this.key + "\" = \"" + val + "\"");
		}

		public void SetInt(string key, int val) {
			PlayerPrefs.SetInt(key, val);
			Debug.Log("Set Player Pref: \"" + key + "\" = " + val);
		}
	}
}
