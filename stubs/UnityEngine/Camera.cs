// Stand-in for the Unity engine (UnityEngine): Camera, with perspective and orthographic projection at
// the screen's aspect, and the render settings that only keep their values. Written from the project's
// calls; not Unity's code.
using System.Linq;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	[System.Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

	public sealed class Camera : Behaviour {
		public static Camera main {
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		/// <summary>
		/// aspect here is always the screen's width over its height and can't be assigned, unlike
		/// Unity, where a camera's aspect can be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		/// <summary>
		/// Both pixel sizes are the whole screen's, while Unity gives the size of the camera's own
		/// viewport rect.
		/// </summary>
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		/// <summary>
		/// Renders nothing and always returns false, unlike Unity, which renders into the cubemap
		/// and returns true when that succeeds.
		/// </summary>
		public bool RenderToCubemap(Cubemap cubemap) { return false; }
		public void SetReplacementShader(Shader shader, string replacementTag) { }

		float HalfHeightAt(float distance) { return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		/// <summary>Viewport (0..1, z = distance in front of the camera) to world.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 p) {
			float h = HalfHeightAt(p.z), w = h * aspect;
			return transform.position + transform.rotation * new Vector3((p.x * 2f - 1f) * w, (p.y * 2f - 1f) * h, p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position) {
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeightAt(local.z), w = h * aspect;
			return new Vector3(local.x / w * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 p) {
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(p.x, p.y, 1f)) - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}

	public static class RenderSettings {
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
	}

	public static class QualitySettings {
		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int currentLevel { get; private set; } = 3;
		public static int GetQualityLevel() { return currentLevel; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { currentLevel = Mathf.Clamp(index, 0, names.Length - 1); }
	}
}
