// Stand-in for the Unity engine (UnityEngine): StandIn, the host's handle on the engine. The example and
// the tests use it to do what Unity would: run frames, feed input, register scenes and resources, reset.
// It holds none of the game's logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class StandIn {
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static bool quitRequested;
		internal static float levelLoadTime;
		static readonly List<Action> nextFrameInput = new List<Action>();

		/// <summary>Where Debug writes its lines.</summary>
		public static TextWriter Output { get; set; } = Console.Out;
		/// <summary>A folder of text resources for Resources.Load.</summary>
		public static string ResourcesFolder { get; set; }
		public static bool QuitRequested { get { return quitRequested; } }
		/// <summary>The text and colour of each GUI label that the last frame's OnGUI drew.</summary>
		public static IList<KeyValuePair<string, Color>> Labels { get { return GUI.labels.AsReadOnly(); } }

		public static string PersistentDataPath {
			get { return Application.persistentDataPath; }
			set { Application.persistentDataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Forget(); }
		}
		public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		/// <summary>Runs one frame of deltaTime seconds.</summary>
		public static void Frame(float deltaTime = 1f / 30f) {
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.unscaledTime += deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			var pending = nextFrameInput.ToArray();
			nextFrameInput.Clear();
			foreach (var a in pending) a();
			Engine.Frame();
		}

		/// <summary>Runs frames for the given seconds, stopping early when the game quits.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 30f) {
			for (float t = 0f; t < seconds - 1e-4f && !quitRequested; t += deltaTime) Frame(deltaTime);
		}

		/// <summary>Destroys every object and clears the engine's own state.</summary>
		public static void Reset() {
			Engine.Reset();
			Input.Clear();
			nextFrameInput.Clear();
			scenes.Clear();
			resources.Clear();
			quitRequested = false;
			Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			SetScreenSize(1024, 768);
			SetPlatform(RuntimePlatform.LinuxPlayer);
			PlayerPrefs.Forget();
		}

		/// <summary>A key is down in the next frame and up in the one after.</summary>
		public static void PressKey(KeyCode key) { Press(key.ToString()); }
		/// <summary>A virtual button (Submit, Cancel, ...) is down in the next frame and up in the one after.</summary>
		public static void PressButton(string name) { Press(name); }
		static void Press(string name) {
			nextFrameInput.Add(() => {
				Input.held.Add(name);
				nextFrameInput.Add(() => Input.held.Remove(name));
			});
		}
		/// <summary>A press of the pointer at a screen point in the next frame, released in the one after.</summary>
		public static void Tap(Vector2 screenPoint) {
			nextFrameInput.Add(() => {
				Input.mousePosition = screenPoint;
				Input.held.Add("Mouse0");
				nextFrameInput.Add(() => Input.held.Remove("Mouse0"));
			});
		}

		/// <summary>A press at from, moved to to over the given frames, then released.</summary>
		public static void Drag(Vector2 from, Vector2 to, int frames = 10) {
			nextFrameInput.Add(() => {
				Input.mousePosition = from;
				Input.held.Add("Mouse0");
				DragStep(from, to, frames, 1);
			});
		}
		static void DragStep(Vector2 from, Vector2 to, int frames, int step) {
			nextFrameInput.Add(() => {
				Input.mousePosition = Vector2.Lerp(from, to, (float)step / frames);
				if (step < frames) DragStep(from, to, frames, step + 1);
				else nextFrameInput.Add(() => Input.held.Remove("Mouse0"));
			});
		}

		/// <summary>Where an object is on the screen: the middle of a UI rectangle, else its collider's or position's projection by the main camera.</summary>
		public static Vector2 ScreenPointOf(GameObject go) {
			if (go.transform is RectTransform rt) return rt.ScreenRect().center;
			var collider = go.GetComponent<Collider>();
			var world = collider != null ? collider.bounds.center : go.transform.position;
			return Camera.main.WorldToScreenPoint(world);
		}

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		/// <summary>The motion sensors' readings: the accelerometer, and the gyroscope's gravity and user acceleration.</summary>
		public static void SetMotion(Vector3 acceleration, Vector3 gravity, Vector3 userAcceleration) {
			Input.acceleration = acceleration; Input.gyro.gravity = gravity; Input.gyro.userAcceleration = userAcceleration;
		}
		public static void SetTouches(params Touch[] touches) { Input.currentTouches = touches; }
		/// <summary>One finger down at from in the next frame, moved to to over the given frames, lifted in the frame after, then gone.</summary>
		public static void Swipe(Vector2 from, Vector2 to, int frames = 10, int fingerId = 0) { SwipeStep(from, to, frames, fingerId, 0); }
		static void SwipeStep(Vector2 from, Vector2 to, int frames, int fingerId, int step) {
			nextFrameInput.Add(() => {
				if (step > frames + 1) { Input.currentTouches = new Touch[0]; return; }
				var touch = new Touch { fingerId = fingerId, position = from, deltaTime = Time.deltaTime, phase = TouchPhase.Began };
				if (step > frames) { touch.position = to; touch.phase = TouchPhase.Ended; }
				else if (step > 0) {
					touch.position = Vector2.Lerp(from, to, (float)step / frames);
					touch.deltaPosition = touch.position - Vector2.Lerp(from, to, (step - 1f) / frames);
					touch.phase = TouchPhase.Moved;
				}
				Input.currentTouches = new[] { touch };
				SwipeStep(from, to, frames, fingerId, step + 1);
			});
		}
		/// <summary>Names a layer of the game's layer settings.</summary>
		public static void DefineLayer(string name, int index) { LayerMask.layers[name] = index; }
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		public static void SetKeyHeld(KeyCode key, bool held) { if (held) Input.held.Add(key.ToString()); else Input.held.Remove(key.ToString()); }

		/// <summary>A prefab: an object outside the scene, which gets no messages until it is instantiated.</summary>
		public static GameObject CreatePrefab(string name) { var go = new GameObject(name); go.isAsset = true; return go; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterResource(string path, Object obj) { resources[path] = obj; }

		internal static void LoadScene(string name, bool additive) {
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			if (!additive) { Application.loadedLevelName = name; levelLoadTime = Time.time; }
			Engine.LoadScene(build, additive);
		}

		/// <summary>An asynchronous load takes this many frames: its progress rises each frame, and the scene is built in the last.</summary>
		const int AsyncLoadFrames = 4;

		internal static AsyncOperation LoadSceneAsync(string name, bool additive) {
			var op = new AsyncOperation();
			LoadStep(op, name, additive, 1);
			return op;
		}
		static void LoadStep(AsyncOperation op, string name, bool additive, int frame) {
			nextFrameInput.Add(() => {
				if (frame < AsyncLoadFrames) { op.progress = 0.9f * frame / AsyncLoadFrames; LoadStep(op, name, additive, frame + 1); }
				else { LoadScene(name, additive); op.progress = 1f; op.isDone = true; }
			});
		}
	}
}
