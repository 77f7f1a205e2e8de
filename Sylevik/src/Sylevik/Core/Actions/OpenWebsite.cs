/*
 * Logs the title and message, then opens the address with Application.OpenURL. The title and
 * message appear only in the log line.
 */
using UnityEngine;

namespace Sylevik.Core.Actions {

	public class OpenWebsite : MonoBehaviour {

		public string title;
		public string message;
		public string address;

		void Run() {
			OpenPageAlert(this.title, this.message, this.address);
		}

		public static void OpenPageAlert(string title, string message, string address) {
			Debug.Log("OpenPageAlert: " + title + " - " + message);
			Application.OpenURL(address);
		}
	}
}
