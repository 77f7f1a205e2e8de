/*
 * Shows recent Unity log messages as on-screen text lines colored by type, each dropped after
 * logDuration seconds. All consoles share one static list fed by logMessageReceived; every
 * instance draws it, but only the first registered one handles the toggle key and removes expired
 * entries. In edit mode sample messages replace the list for previewing.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Sylevik.Debugging {
	[ExecuteInEditMode]
	public class DebugSimpleConsole : MonoBehaviour 
	{
		public class Log {
			public string message;
			public string stackTrace;
			public LogType type;
			public float time;

			public Log(string message, string stackTrace, LogType type, float time) {
				this.message = message;
				this.stackTrace = stackTrace;
				this.type = type;
				this.time = time;
			}
		}
		private static List<DebugSimpleConsole> instances = new List<DebugSimpleConsole>();
		private static List<Log> logs = new List<Log>();
		private static bool _Enabled = true;

		public static void HandleLog(string message, string stackTrace, LogType type) {
			// Entries are appended in arrival order and stamped with Time.time, which the expiry
			// pass in OnGUI relies on to remove them from the front.
			Log log = new Log(message, stackTrace, type, Time.time);
			logs.Add(log);
		}

		public static bool Enabled {
			get { return _Enabled; }
			set {
				_Enabled = value;
				// The choice is saved to PlayerPrefs, and in play mode the message below is
				// captured into the list like any other log.
				PlayerPrefs.SetInt("DebugSimpleConsoleEnabled", value ? 1 : 0);
				if (value) {
					Debug.Log("Debug Console Enabled");
				}
				else {
					Debug.Log("Debug Console Disabled");
				}
			}
		}

		public TextAnchor alignment;
		public KeyCode toggleKey = KeyCode.BackQuote;
		public float logDuration = 7f;
		public bool scaleWithScreenHeight = true;
		public float lineHeight = 1.5f;
		public float fontSize = 20f;
		public Vector2 offset = new Vector2(10, 10);
		public Color infoColor = Color.white;
		public Color warningColor = new Color(1, 0.9f, 0f);
		public Color errorColor = new Color(1, 0.25f, 0.25f);
		public bool info = true;
		public bool warnings = true;
		public bool errors = true;
		public enum Anchor { Top, Bottom };
		public Anchor anchor = Anchor.Bottom;
		public bool startEnabled = true;

		private float removalOffset = 0f;
		
		public float screenScale {
			// Sizes assume a 1000-pixel-tall screen; at 1080 the scale is 1.08, so fontSize 20
			// gives 21 and lineHeight 1.5 gives 32-pixel lines.
			get { return Screen.height/1000f; }
		}
		
		public int actualLineHeight {
			get { 
				if(scaleWithScreenHeight)
					return (int)(lineHeight * screenScale *fontSize); 
				else
					return (int)(lineHeight * fontSize); 
			}
		}
		
		public int actualFontSize {
			get { 
				if(scaleWithScreenHeight)
					return (int)(fontSize * screenScale); 
				else
					return (int)(fontSize); 
			}
		}
		
		void Awake() {
			if(Application.isPlaying){
				// One subscription serves every console; OnDestroy drops it with the last one.
				if (instances.Count == 0)
					Application.logMessageReceived += HandleLog;
				instances.Add(this);
				// Every woken instance reloads the saved flag, using startEnabled only when
				// nothing is saved.
				_Enabled = PlayerPrefs.GetInt("DebugSimpleConsoleEnabled", (startEnabled ? 1 : 0)) == 1;
			}
		}

		protected bool IsMain
		{
			get { return instances[0] == this; }
		}
		
		void OnDestroy() {
			instances.Remove(this);
			if (instances.Count==0){
				Application.logMessageReceived -= HandleLog;
			}
		}
		
		void OnGUI(){
			if(!Application.isPlaying){
				logs = GetExampleLogs();
			}
			else if (Event.current.type == EventType.KeyDown && Event.current.keyCode == toggleKey && IsMain) {
				Enabled = !Enabled;
			}
			// Decays the shift left by removed lines toward zero, giving the slide animation.
			removalOffset = Mathf.Lerp(removalOffset, 0, 2 * Time.deltaTime);
			Rect line = new Rect(offset.x, offset.y, Screen.width, actualLineHeight);
			float lineOffset = actualLineHeight;
			if (anchor == Anchor.Bottom) {
				line.y = Screen.height - actualLineHeight - offset.y;
				lineOffset *= -1;
			}
			line.y += removalOffset;

			GUIStyle style = new GUIStyle();
			style.alignment = alignment;
			style.fontSize = actualFontSize;
			int expiredCount = 0;
			for (int i = 0; i < logs.Count; i++) {
				if (IsEnabledFor(logs[i].type)) {
					style.normal.textColor = GetLogColor(logs[i].type);
					GUI.Label(line, logs[i].message, style);
					line.y += lineOffset;
				}
				// Hidden entries expire too; because entries are in time order, the expired ones
				// lead the list.
				if (Time.time - logs[i].time > logDuration) {
					expiredCount++;
				}
			}
			for (; expiredCount > 0; expiredCount--) {
				if (IsEnabledFor(logs[0].type))
					removalOffset += lineOffset;
				// Only the main console removes, so shared entries are not removed once per
				// instance.
				if (IsMain)
					logs.RemoveAt(0);
			}
		}

		private bool IsEnabledFor(LogType type) {
			// A disabled console hides every type; asserts and exceptions follow the errors flag,
			// and unknown types follow the info flag.
			if (!Enabled) return false;
			switch (type) {
				case LogType.Log: return info;
				case LogType.Warning: return warnings;
				case LogType.Assert:
				case LogType.Exception:
				case LogType.Error: return errors;
			}
			return info;
		}

		private Color GetLogColor(LogType type) {
			switch (type) {
				case LogType.Log: return infoColor;
				case LogType.Warning: return warningColor;
				case LogType.Assert:
				case LogType.Exception:
				case LogType.Error: return errorColor;
			}
			return infoColor;
		}

		private List<Log> GetExampleLogs(){
			Log log = new Log("This is a Log message", string.Empty, LogType.Log, 0);
			Log warning = new Log("This is a Warning message", string.Empty, LogType.Warning, 0);
			Log error = new Log("This is a Error message", string.Empty, LogType.Error, 0);
			List<Log> exampleLogs = new List<Log>();

			exampleLogs.Add(log);
			exampleLogs.Add(log);
			exampleLogs.Add(warning);
			exampleLogs.Add(warning);
			exampleLogs.Add(error);
			exampleLogs.Add(error);
			return exampleLogs;
		}
	}
}
