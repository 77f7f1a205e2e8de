using UnityEngine;

namespace Sylevik.Core.Extensions
{
	public static class Vector2Extensions
	{
		/// <summary>
		/// Clamps each component between the matching components of min and max.
		/// </summary>
		public static Vector2 Clamp(this Vector2 v, Vector2 min, Vector2 max)
		{
			return new Vector2(Mathf.Clamp(v.x, min.x, max.x), Mathf.Clamp(v.y, min.y, max.y));
		}

		/// <summary>
		/// The direction's angle in degrees, counterclockwise from the x axis.
		/// </summary>
		public static float Angle(this Vector2 v)
		{
			return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
		}
	}
}
