// Stand-in for the Unity engine (UnityEngine): the drawing calls (Gizmos, GUI, Graphics), which draw
// nothing here, and the Android bridge, which has no device behind it. Written from the project's calls.
// GUI keeps the labels of the last repaint so the host can read what would be on screen.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public enum EventType { KeyDown = 4, Repaint = 7 }

	/// <summary>The GUI event that OnGUI is handling: a key pressed this frame, or the repaint.</summary>
	public sealed class Event {
		public static Event current { get; internal set; }
		public EventType type { get; internal set; }
		public KeyCode keyCode { get; internal set; }
	}

	public sealed class GUIStyleState {
		public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
	}

	public sealed class GUIStyle {
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	/// <summary>The immediate-mode GUI: it draws nothing, but keeps the labels of the last repaint.</summary>
	public static class GUI {
		public static int depth { get; set; }
		public static void DrawTexture(Rect position, Texture image) { }
		/// <summary>The text and colour of each label of the last repaint.</summary>
		internal static readonly List<KeyValuePair<string, Color>> labels = new List<KeyValuePair<string, Color>>();
		public static void Label(Rect position, string text, GUIStyle style) {
			if (Event.current != null && Event.current.type == EventType.Repaint) labels.Add(new KeyValuePair<string, Color>(text, style.normal.textColor));
		}
	}

	public static class Graphics {
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { if (mat == null) throw new System.ArgumentNullException("mat"); }
	}

	/// <summary>Static batching only changes how meshes are drawn, so nothing is combined here.</summary>
	public static class StaticBatchingUtility {
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	/// <summary>The Android Java bridge; nothing answers a call here.</summary>
	public class AndroidJavaObject : System.IDisposable {
		public AndroidJavaObject(string className, params object[] args) { }
		public void CallStatic(string methodName, params object[] args) { }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
