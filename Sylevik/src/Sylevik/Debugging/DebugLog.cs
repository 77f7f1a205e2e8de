/*
 * Formats messages or values as text and passes them to Log._Log with the level field and this
 * component as context.
 */
using Sylevik.Core;
using UnityEngine;

namespace Sylevik.Debugging {

	public class DebugLog : MonoBehaviour {
		public string message;
		public Log.Level level = Log.Level.Info;

		public void LogMessage() {
			Log._Log(message, level, this);
		}

		public void LogMessage(string message) {
			// The parameter shadows the message field, so the field is ignored here.
			Log._Log(message, level, this);
		}

		public void LogMessage(string message, Log.Level level) {
			Log._Log(message, level, this);
		}

		public void LogValue(bool value) {
			Log._Log(value.ToString(), level, this);
		}

		public void LogValue(int value) {
			Log._Log(value.ToString(), level, this);
		}

		public void LogValue(float value) {
			Log._Log(value.ToString(), level, this);
		}

		public void LogValue(string str, int a, int b) {
			// Joins the label and both numbers with spaces, e.g. "pos", 3, 4 gives "pos 3 4".
			Log._Log(string.Format("{0} {1} {2}", str, a, b), level, this);
		}

		public void LogValue(string str, float a, float b) {
			Log._Log(string.Format("{0} {1} {2}", str, a, b), level, this);
		}

		public void LogValue(string str, double a, double b) {
			Log._Log(string.Format("{0} {1} {2}", str, a, b), level, this);
		}

		public void LogObject(Object obj) {
			// Uses the logged object itself as context instead of this component.
			Log._Log(obj.ToString(), level, obj);
		}

	}
}
