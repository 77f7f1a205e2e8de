using UnityEngine;

namespace Sylevik.Core.Extensions
{
	public static class Vector3Extensions
	{
		/// <summary>
		/// Lerps each axis by the matching component of t, each clamped to 0..1.
		/// </summary>
		public static Vector3 Lerp3D(this Vector3 from, Vector3 to, Vector3 t)
		{
			return new Vector3(Mathf.Lerp(from.x, to.x, t.x), Mathf.Lerp(from.y, to.y, t.y), Mathf.Lerp(from.z, to.z, t.z));
		}
	}

	public static class Vector2Extensions
	{
		/// <summary>
		/// Clamps each component between the matching components of min and max.
		/// </summary>
		public static Vector2 Clamp(this Vector2 v, Vector2 min, Vector2 max)
		{
			return new Vector2(Mathf.Clamp(v.x, min.x, max.x), Mathf.Clamp(v.y, min.y, max.y));
		}
	}
}
