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
	}
}
