using UnityEngine;

namespace Sylevik.Core.Extensions
{
	public static class ColorExtensions
	{
		/// <summary>
		/// A copy of the colour with its alpha replaced.
		/// </summary>
		public static Color WithAlpha(this Color c, float a)
		{
			c.a = a;
			return c;
		}
	}
}
