// Stand-in for the Unity engine (UnityEngine): the drawing calls (Gizmos, GUI, Graphics), which draw
// nothing here, and the Android bridge, which has no device behind it. Written from the project's calls.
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

	/// <summary>The immediate-mode GUI, which draws nothing here.</summary>
	public static class GUI {
		public static int depth { get; set; }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Graphics {
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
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
