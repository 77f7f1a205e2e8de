/// <summary>
/// Defines interpolation methods for timed interval sequence actions.
/// </summary>
namespace Sylevik.Sequences
{
	public enum IntervalFunction {
		/// <summary>
		/// The interval functions each map the progress of a timed sequence item to an interpolated
		/// value.
		/// </summary>
		Linear,
		InverseLinear,

		InvertedCosine,
		HalfInvertedCosine,
		HalfCosine,
	}
}
