using UnityEngine;

namespace Sylevik.Core.Actions {
	/// <summary>
	/// Provides methods for setting, clearing, and deleting Player Preferences.
	/// </summary>
	public class PlayerPrefsActions : MonoBehaviour {

		/// <summary>
		/// The key that will be used by SetInt, SetFloat and SetString when no key is given.
		/// </summary>
		public string key;

		/// <summary>
		/// Removes every stored preference, not only keys used by this component.
		/// </summary>
		public void DeleteAll() {
			PlayerPrefs.DeleteAll();
		}

		public void Delete(string pref) {
			PlayerPrefs.DeleteKey(pref);
		}

		/// <summary>
		/// The single-argument overloads use the key field, so they can be bound from events that
		/// carry only a value.
		/// </summary>
		public void SetInt(int value) {
			SetInt(this.key, value);
		}

		public void SetInt(string key, int value) {
			PlayerPrefs.SetInt(key, value);
		}

		public void SetFloat(float value) {
			SetFloat(this.key, value);
		}

		public void SetFloat(string key, float value) {
			PlayerPrefs.SetFloat(key, value);
		}

		public void SetString(string value) {
			SetString(this.key, value);
		}

		public void SetString(string key, string value) {
			PlayerPrefs.SetString(key, value);
		}

		/// <summary>
		/// Stored as 1 or 0, the same encoding TogglePlayerPref reads.
		/// </summary>
		public void EnableBool(string key) {
			PlayerPrefs.SetInt(key, 1);
		}

		public void DisableBool(string key) {
			PlayerPrefs.SetInt(key, 0);
		}
	}
}
