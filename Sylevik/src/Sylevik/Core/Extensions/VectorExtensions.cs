using UnityEngine;

namespace Sylevik.Core.Extensions
{
	public static class VectorExtensions
	{
		/// <summary>
		/// A copy with y replaced.
		/// </summary>
		public static Vector3 WithY(this Vector3 v, float y)
		{
			return new Vector3(v.x, y, v.z);
		}

		/// <summary>
		/// Lerps each axis from the vector toward the target by that axis of t.
		/// </summary>
		public static Vector3 Lerp3D(this Vector3 from, Vector3 to, Vector3 t)
		{
			return new Vector3(Mathf.Lerp(from.x, to.x, t.x), Mathf.Lerp(from.y, to.y, t.y), Mathf.Lerp(from.z, to.z, t.z));
		}
	}
}
