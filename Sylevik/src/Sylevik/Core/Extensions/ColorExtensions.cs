using UnityEngine;

namespace Sylevik.Core.Extensions
{
	public static class ColorExtensions
	{
		/// <summary>
		/// The same colour with the given alpha.
		/// </summary>
		public static Color WithAlpha(this Color color, float alpha)
		{
			color.a = alpha;
			return color;
		}
	}
}
