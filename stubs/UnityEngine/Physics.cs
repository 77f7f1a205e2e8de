// Stand-in for the Unity engine (UnityEngine): colliders with world bounds, rigidbodies that keep their
// values and move by their velocity, and ray and overlap queries against the colliders. Written from the
// project's calls; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public struct RaycastHit {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.GetComponent<Rigidbody>(); } }
	}

	public abstract class Collider : Component {
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public abstract Bounds bounds { get; }
		internal bool Live { get { return _enabled && gameObject.activeInHierarchy; } }

		/// <summary>The nearest hit of the ray on this collider within maxDistance.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default(RaycastHit);
			if (!Intersect(ray, out var distance, out var normal) || distance > maxDistance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = this };
			return true;
		}

		/// <summary>
		/// Box and capsule colliders are hit and overlapped through their world axis-aligned
		/// bounds, so a rotated box or a capsule's rounded ends fill more space here than in Unity,
		/// which tests the exact shape.
		/// </summary>
		internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal) {
			return IntersectBox(bounds, ray, out distance, out normal);
		}

		internal virtual bool Overlaps(Vector3 center, float radius) { return bounds.SqrDistance(center) <= radius * radius; }

		internal static bool IntersectBox(Bounds b, Ray ray, out float distance, out Vector3 normal) {
			float tMin = 0f, tMax = float.MaxValue;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
				// A ray starting inside the box leaves tMin at 0 and is reported as a hit at
				// distance 0 with a zero normal, whereas Unity's raycasts skip a collider the ray
				// starts inside.
				if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) { distance = 0f; return false; } continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				float sign = -1f;
				if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
				if (t1 > tMin) { tMin = t1; normal = Vector3.zero; normal[i] = sign; }
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) { distance = 0f; return false; }
			}
			distance = tMin;
			return true;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		public override Bounds bounds { get { var r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); } }

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal) {
			var c = transform.TransformPoint(center);
			float r = WorldRadius;
			var oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			distance = 0f; normal = Vector3.zero;
			if (disc < 0f) return false;
			float s = Mathf.Sqrt(disc), t = -b - s;
			if (t < 0f) t = -b + s;
			if (t < 0f) return false;
			// An origin inside the sphere (q <= 0) is likewise a hit at distance 0 here, unlike
			// Unity.
			distance = q <= 0f ? 0f : t;
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}
		internal override bool Overlaps(Vector3 point, float r) { return (transform.TransformPoint(center) - point).magnitude <= r + WorldRadius; }
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds {
			get {
				var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				var e = size * 0.5f;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class CapsuleCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		public override Bounds bounds {
			get {
				var size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
				size[direction] = Mathf.Max(height, radius * 2f);
				return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
			}
		}
	}

	public class Rigidbody : Component, IFrameUpdate {
		/// <summary>
		/// Gravity is fixed here, while Unity reads the settable Physics.gravity.
		/// </summary>
		static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			switch (mode) {
				case ForceMode.VelocityChange: velocity += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				default: velocity += force / mass * Time.fixedDeltaTime; break;
			}
		}
		/// <summary>
		/// The body moves at once here, whereas Unity moves it during the next physics step;
		/// MoveRotation below acts the same way.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		/// <summary>The physics step: a body that isn't kinematic goes by its velocity, falling if it uses gravity.</summary>
		void IFrameUpdate.EngineUpdate() {
			if (isKinematic) return;
			if (useGravity) velocity += gravity * Time.deltaTime;
			transform.position += velocity * Time.deltaTime;
		}
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;

		static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction triggers) {
			return Object.FindObjectsOfType<Collider>().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0
				&& (!c.isTrigger || triggers != QueryTriggerInteraction.Ignore));
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
			var hits = new List<RaycastHit>();
			foreach (var c in Colliders(layerMask, q))
				if (c.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
			var hits = RaycastAll(ray, maxDistance, layerMask, q);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray, out _, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
			return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask, q);
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) { return Linecast(start, end, out _, layerMask); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
			return Colliders(layerMask, q).Where(c => c.Overlaps(position, radius)).ToArray();
		}
	}
}
