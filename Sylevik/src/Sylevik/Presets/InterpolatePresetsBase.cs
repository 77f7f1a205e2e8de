using System.Collections;

namespace Sylevik.Presets
{
	/// <summary>
	/// Presets that animate from the current values to a preset over animateDuration seconds.
	/// </summary>
	public abstract class InterpolatePresetsBase : PresetsBase
	{
		public float animateDuration = 1f;

		/// <summary>
		/// Yields the fraction of animateDuration elapsed, once per frame, from 0 and ending with 1.
		/// </summary>
		protected IEnumerable InterpolatedValue()
		{
			return Sylevik.Math.Interpolate.Value(animateDuration, Sylevik.Math.Interpolate.Type.Linear);
		}
	}
}
