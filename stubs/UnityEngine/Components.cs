// Stand-in for the Unity engine (UnityEngine): audio sources and clips, legacy Animation, NavMeshAgent,
// and the rendering components (meshes included), which keep their values and draw nothing. Written from the project's
// calls; not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>Engine components that advance once a frame, after Update.</summary>
	internal interface IFrameUpdate { void EngineUpdate(); }

	public sealed class AudioClip : Object {
		public float length { get; private set; }
		public int samples { get { return (int)(length * frequency); } }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		/// <summary>A silent clip of the given length.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
		}
	}

	public sealed class AudioListener : Behaviour {
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour, IFrameUpdate {
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float spatialBlend { get; set; }
		public float time { get; set; }
		/// <summary>True while the clip plays or a one-shot sounds, as in Unity.</summary>
		public bool isPlaying { get { return playing || oneShotsLeft.Count > 0; } }
		bool playing, paused;
		readonly List<float> oneShotsLeft = new List<float>();

		public void Play() { if (clip == null) return; time = 0f; playing = true; paused = false; }
		/// <summary>
		/// The delay is ignored and play starts at once, unlike Unity, which starts it that many
		/// samples later.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; paused = false; time = 0f; oneShotsLeft.Clear(); }
		public void Pause() { if (playing) { playing = false; paused = true; } }
		public void UnPause() { if (paused) { playing = true; paused = false; } }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) oneShotsLeft.Add(clip.length); }
		/// <summary>
		/// Both overloads do nothing, unlike Unity, which plays the clip there from a temporary
		/// object it destroys afterwards.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

		void IFrameUpdate.EngineUpdate() {
			float step = Time.deltaTime * Mathf.Abs(pitch);
			for (int i = oneShotsLeft.Count - 1; i >= 0; i--) if ((oneShotsLeft[i] -= step) <= 0f) oneShotsLeft.RemoveAt(i);
			if (!playing) return;
			time += step;
			if (time >= clip.length) {
				if (loop && clip.length > 0f) time %= clip.length;
				else { playing = false; time = 0f; }
			}
		}
	}

	public sealed class AudioLowPassFilter : Behaviour {
		public float cutoffFrequency { get; set; } = 5000f;
	}

	public sealed class AudioHighPassFilter : Behaviour {
		public float cutoffFrequency { get; set; } = 5000f;
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public sealed class AnimationEvent {
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	public sealed class AnimationClip : Object {
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		/// <summary>
		/// length can be set here and starts at one second; in Unity it is read-only.
		/// </summary>
		public float length { get; set; } = 1f;
		public bool isLooping { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
		public void AddEvent(AnimationEvent evt) { events.Add(evt); events.Sort((a, b) => a.time.CompareTo(b.time)); }
	}

	public sealed class AnimationState {
		internal AnimationState(AnimationClip clip) { this.clip = clip; }
		public AnimationClip clip { get; private set; }
		public string name { get { return clip.name; } }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>Legacy Animation: plays clips by name, advancing each playing state's time.</summary>
	public sealed class Animation : Behaviour, IEnumerable, IFrameUpdate {
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		bool started;

		public AnimationState this[string name] {
			get {
				var s = states.FirstOrDefault(x => x.name == name);
				if (s == null && clip != null && clip.name == name) AddClip(clip, name);
				return states.FirstOrDefault(x => x.name == name);
			}
		}
		public void AddClip(AnimationClip clip, string newName) {
			// Renames the clip object itself, since a state's name is its clip's name; Unity
			// leaves the clip's name alone and names only the new state.
			if (clip.name != newName) clip.name = newName;
			if (states.All(s => s.name != newName)) states.Add(new AnimationState(clip) { wrapMode = clip.wrapMode });
		}
		public int GetClipCount() { return states.Count; }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) {
			var s = this[animation];
			if (s == null) return false;
			foreach (var other in states) if (other != s) { other.enabled = false; other.weight = 0f; }
			s.enabled = true; s.weight = 1f;
			return true;
		}
		public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Sample() { }
		public IEnumerator GetEnumerator() { if (clip != null) _ = this[clip.name]; return states.ToList().GetEnumerator(); }

		void IFrameUpdate.EngineUpdate() {
			// The default clip starts by itself on the first frame, unless something already plays.
			if (!started) { started = true; if (playAutomatically && !isPlaying) Play(); }
			foreach (var s in states.Where(x => x.enabled).ToArray()) {
				s.time += Time.deltaTime * s.speed;
				var wrap = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				// PingPong, Once and Clamp all stop the state with its time clamped to the clip,
				// unlike Unity, where PingPong plays back and forth and Once rewinds to the start.
				if (wrap == WrapMode.Loop && s.length > 0f) s.time = Mathf.Repeat(s.time, s.length);
				else if (wrap == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
				else if (s.time > s.length || s.time < 0f) { s.enabled = false; s.time = Mathf.Clamp(s.time, 0f, s.length); }
			}
		}
	}

	/// <summary>
	/// Moves its object in a straight line to the destination at speed, turning it to face the way it goes,
	/// until within stoppingDistance.
	/// </summary>
	public class NavMeshAgent : Behaviour, IFrameUpdate {
		Vector3 target;
		bool stopped;
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int avoidancePriority { get; set; } = 50;
		public bool updateRotation { get; set; } = true;
		public bool updatePosition { get; set; } = true;
		public Vector3 velocity { get; set; }
		public bool hasPath { get; private set; }
		public bool pathPending { get { return false; } }
		public Vector3 destination { get { return hasPath ? target : transform.position; } set { SetDestination(value); } }
		public Vector3 nextPosition { get { return transform.position; } }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }
		public bool isStopped { get { return stopped; } set { stopped = value; if (value) velocity = Vector3.zero; } }
		public bool isOnNavMesh { get { return true; } }

		public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }
		public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }
		/// <summary>
		/// Moves by the whole offset, while Unity's Move keeps the agent on the NavMesh.
		/// </summary>
		public void Move(Vector3 offset) { transform.position += offset; }

		void IFrameUpdate.EngineUpdate() {
			if (!hasPath || stopped) { velocity = Vector3.zero; return; }
			var to = target - transform.position;
			float distance = to.magnitude;
			if (distance <= Mathf.Max(stoppingDistance, 1e-3f)) { velocity = Vector3.zero; if (stoppingDistance <= 0f) hasPath = false; return; }
			float step = Mathf.Min(speed * Time.deltaTime, distance);
			var dir = to / distance;
			// The agent moves at full speed from the first frame; acceleration, radius, height and
			// avoidance priority are kept but not used, unlike Unity's agent.
			velocity = dir * speed;
			if (updatePosition) transform.position += dir * step;
			var flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-6f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
		}
	}

	public class Renderer : Component {
		Material _material;
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public Material material { get { return _material ?? (_material = new Material((Shader)null)); } set { _material = value; } }
		/// <summary>
		/// material and sharedMaterial are the same object here, so changing one changes the other;
		/// in Unity, reading material gives the renderer its own copy.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		/// <summary>
		/// Only one material is kept: the getter gives a one-element array and the setter keeps the
		/// first, where Unity keeps them all.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public bool isVisible { get { return _enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	/// <summary>A mesh keeps the vertices, uvs and triangles set on it.</summary>
	public sealed class Mesh : Object {
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public void RecalculateNormals() { }
	}
	public sealed class MeshFilter : Component {
		public Mesh mesh { get; set; }
	}
	public class SkinnedMeshRenderer : Renderer { }
	public sealed class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class Shader : Object {
		/// <summary>
		/// Find never gives null here; Unity returns null for a shader name it can't find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	/// <summary>A material keeps the colours, floats, vectors and textures set on it.</summary>
	public class Material : Object {
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; foreach (var p in source.properties) properties[p.Key] = p.Value; }
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		T Get<T>(string name, T fallback) { return properties.TryGetValue(name, out var v) && v is T t ? t : fallback; }
		/// <summary>
		/// True only for properties set on this material, where Unity asks whether the shader
		/// declares the property.
		/// </summary>
		public bool HasProperty(string name) { return properties.ContainsKey(name); }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int value) { properties[name] = (float)value; }
		public void SetVector(string name, Vector4 value) { properties[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetMatrix(string name, Matrix4x4 value) { properties[name] = value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
	}

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { RGBA32 = 4, RGB24 = 3, ARGB32 = 5 }
	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
	public sealed class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Out-of-range coordinates are always clamped, whereas Unity clamps or repeats them by the
		/// texture's wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		/// <summary>Takes the size of PNG or JPEG data (the pixels are not decoded); false for other data.</summary>
		public bool LoadImage(byte[] data) {
			int w = 0, h = 0;
			if (data == null) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			} else if (data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8) {
				// the segments up to the first start-of-frame, which holds the height and width
				for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + ((data[i + 2] << 8) | data[i + 3])) {
					int marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
						h = (data[i + 5] << 8) | data[i + 6];
						w = (data[i + 7] << 8) | data[i + 8];
						break;
					}
				}
			}
			if (w <= 0 || h <= 0) return false;
			width = w; height = h; pixels = new Color[w * h];
			return true;
		}
	}
	public class RenderTexture : Texture {
		public static RenderTexture active { get; set; }
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture { width = width, height = height }; }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}
	public sealed class Cubemap : Texture { }

	public sealed class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2 }
	public sealed class Light : Behaviour {
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public LightType type { get; set; } = LightType.Point;
	}

	public sealed class Projector : Behaviour {
		public Material material { get; set; }
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 10f;
	}
}
