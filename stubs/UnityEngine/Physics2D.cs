// Stand-in for the Unity engine (UnityEngine): 2D colliders in the world's x-y plane and the point
// query against them. Written from the project's calls; not Unity's code.
using System.Linq;

namespace UnityEngine {
	public abstract class Collider2D : Behaviour {
		public Vector2 offset { get; set; }
		/// <summary>Whether the world point (x, y) lies inside the collider.</summary>
		internal abstract bool OverlapPoint(Vector2 point);
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = Vector2.one;
		internal override bool OverlapPoint(Vector2 point) {
			var local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return Mathf.Abs(local.x - offset.x) <= size.x * 0.5f && Mathf.Abs(local.y - offset.y) <= size.y * 0.5f;
		}
	}

	public static class Physics2D {
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>The enabled colliders of active objects on the mask's layers under the point, by increasing z.</summary>
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) {
			return Object.FindObjectsOfType<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point))
				.OrderBy(c => c.transform.position.z).ToArray();
		}
	}
}
