// Stand-in for the Unity engine (UnityEngine): Input, which reads what the host (StandIn) set for the
// frame: keys, virtual buttons, axes, mouse and touches. Written from the project's calls; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Key codes, touches, gyroscope and an Input class whose queries read the sets, axis table and
	/// touches the host fills each frame.
	/// </summary>
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Gyroscope {
		public bool enabled { get; set; }
		public Vector3 gravity { get; internal set; } = new Vector3(0f, -1f, 0f);
		public Vector3 userAcceleration { get; internal set; }
	}

	public static class Input {
		internal static readonly HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] currentTouches = new Touch[0];

		/// <summary>Moves the frame on: what was held becomes the frame before.</summary>
		internal static void NextFrame() { heldBefore.Clear(); heldBefore.UnionWith(held); }
		internal static void Clear() { held.Clear(); heldBefore.Clear(); axes.Clear(); currentTouches = new Touch[0]; mousePosition = Vector3.zero; multiTouchEnabled = true; acceleration = gyro.gravity = new Vector3(0f, -1f, 0f); gyro.userAcceleration = Vector3.zero; }

		public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key.ToString()) && !heldBefore.Contains(key.ToString()); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key.ToString()) && heldBefore.Contains(key.ToString()); }
		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return held.Contains(buttonName) && !heldBefore.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return !held.Contains(buttonName) && heldBefore.Contains(buttonName); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
		/// <summary>
		/// Any non-zero axis becomes 1 or -1 here; Unity's raw value for an analog axis such as a
		/// joystick can lie between.
		/// </summary>
		public static float GetAxisRaw(string axisName) { var v = GetAxis(axisName); return v == 0f ? 0f : Mathf.Sign(v); }
		public static bool anyKey { get { return held.Count > 0; } }

		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// This and touchSupported are fixed to true here, whatever the device, unlike Unity.
		/// </summary>
		public static bool mousePresent { get { return true; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return true; } }
		public static Touch[] touches { get { return multiTouchEnabled ? currentTouches.ToArray() : currentTouches.Take(1).ToArray(); } }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 acceleration { get; internal set; } = new Vector3(0f, -1f, 0f);
		public static Gyroscope gyro { get; } = new Gyroscope();
	}
}
