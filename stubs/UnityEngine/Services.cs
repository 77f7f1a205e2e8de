// Stand-in for the Unity engine (UnityEngine): Time, Debug, PlayerPrefs (kept in a file), Application,
// Resources, Screen and the asset types they hand out. Written from the project's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// This stub returns the frame's deltaTime unchanged, unlike Unity, which smooths it over
		/// recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Here this is the sum of the frame steps fed in, so it stands still within a frame; in
		/// Unity it is real clock time and keeps moving.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - StandIn.levelLoadTime; } }
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug {
		static void Write(LogType type, object message) {
			var text = message == null ? "Null" : message.ToString();
			var line = type == LogType.Log ? text : type + ": " + text;
			StandIn.Output.WriteLine(line);
			// Unity passes the call's stack trace as the second argument; this stub passes the
			// message again for exceptions and an empty string for everything else.
			Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
		/// <summary>
		/// These draw calls do nothing here; Unity draws these lines in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	/// <summary>Key/value preferences kept in a JSON file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, JsonElement> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, JsonElement> Values {
			get {
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return values;
			}
		}
		internal static void Forget() { values = null; }

		static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) {
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) {
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) {
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, tvOS = 31 }

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		/// <summary>
		/// StandIn's loading steps never read this property or priority. In Unity, setting it to
		/// false holds a load at 0.9 progress until it is set back to true.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) {
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
		public static string dataPath { get { return StandIn.ResourcesFolder ?? persistentDataPath; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Ends the loop; the preferences are written to disk, as Unity does on quitting.</summary>
		public static void Quit() { StandIn.quitRequested = true; PlayerPrefs.Save(); Debug.Log("Application.Quit"); }
		/// <summary>
		/// This only logs the address, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void LoadLevel(string name) { StandIn.LoadScene(name, false); }
		public static void LoadLevelAdditive(string name) { StandIn.LoadScene(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return StandIn.LoadSceneAsync(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return StandIn.LoadSceneAsync(name, true); }
	}

	public class TextAsset : Object {
		readonly byte[] data;
		public TextAsset(string path, byte[] data) { name = Path.GetFileName(path); this.data = data; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	public static class Resources {
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) {
			if (StandIn.resources.TryGetValue(path, out var obj) && systemTypeInstance.IsInstanceOfType(obj)) return obj;
			if (StandIn.ResourcesFolder != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) {
				foreach (var ext in new[] { ".txt", ".json", ".bytes", ".xml", ".csv" }) {
					var file = Path.Combine(StandIn.ResourcesFolder, path + ext);
					if (File.Exists(file)) return new TextAsset(path, File.ReadAllBytes(file));
				}
			}
			return null;
		}
		/// <summary>Every live object of the type, inactive ones and assets included.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type) {
			return Engine.gameObjects.Where(g => !g.destroyed).SelectMany(g => new Object[] { g }.Concat(g.components))
				.Concat(Engine.scriptableObjects).Where(o => !o.destroyed && type.IsInstanceOfType(o)).ToArray();
		}
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	public static class Screen {
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		/// <summary>
		/// This is a fixed value here, where Unity reports the device's own.
		/// </summary>
		public static float dpi { get { return 96f; } }
	}
}
