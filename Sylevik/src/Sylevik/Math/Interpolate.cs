/*
 * Provides easing curves that map a progress value t, normally 0 to 1, onto start plus a
 * curve-scaled share of delta, in float and Vector3 forms. GetFunction and GetVector3Function turn
 * a Type value into a delegate bound to the overload of the same name, so a curve can be picked at
 * runtime. Value drives a float curve over real time as an iterator. Every curve takes start,
 * delta (the total change, not the end value) and t. Each curve has the same shape in both its
 * float and Vector3 forms.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Sylevik.Math
{
	public static class Interpolate
	{
		/// <summary>
		/// Signature shared by the float curves: start is the value at t = 0 and delta the change
		/// added by t = 1, so the end value is start + delta.
		/// </summary>
		public delegate float Function (float start, float delta, float t);
		/// <summary>
		/// Vector3 counterpart of Function; t stays a float and scales every axis of delta alike.
		/// </summary>
		public delegate Vector3 Vector3Function (Vector3 start, Vector3 delta, float t);

		/// <summary>
		/// Selects a curve for GetFunction and GetVector3Function; Linear is the first member, so
		/// it is the default of an unassigned field of this type.
		/// </summary>
		public enum Type
		{
			Linear,
			QuadIn,
			QuadOut,
			QuadInOut,
			CubicIn,
			CubicOut,
			CubicInOut,
			QuartIn,
			QuartOut,
			QuartInOut,
			QuintIn,
			QuintOut,
			QuintInOut,
			SineIn,
			SineOut,
			SineInOut,
			ExpoIn,
			ExpoOut,
			ExpoInOut,
			CircIn,
			CircOut,
			CircInOut
		}

		/// <summary>
		/// Maps each Type to the float overload of the same name; an integer cast to Type that
		/// matches no member hits no case, and the method returns null.
		/// </summary>
		public static Function GetFunction (Type type)
		{
			Function interp = null;
			switch (type) {
			case Type.Linear:
				interp = new Function (Linear);
				break;

			case Type.QuadIn:
				interp = new Function (QuadIn);
				break;

			case Type.QuadOut:
				interp = new Function (QuadOut);
				break;

			case Type.QuadInOut:
				interp = new Function (QuadInOut);
				break;

			case Type.CubicIn:
				interp = new Function (CubicIn);
				break;

			case Type.CubicOut:
				interp = new Function (CubicOut);
				break;

			case Type.CubicInOut:
				interp = new Function (CubicInOut);
				break;

			case Type.QuartIn:
				interp = new Function (QuartIn);
				break;

			case Type.QuartOut:
				interp = new Function (QuartOut);
				break;

			case Type.QuartInOut:
				interp = new Function (QuartInOut);
				break;

			case Type.QuintIn:
				interp = new Function (QuintIn);
				break;

			case Type.QuintOut:
				interp = new Function (QuintOut);
				break;

			case Type.QuintInOut:
				interp = new Function (QuintInOut);
				break;

			case Type.SineIn:
				interp = new Function (SineIn);
				break;

			case Type.SineOut:
				interp = new Function (SineOut);
				break;

			case Type.SineInOut:
				interp = new Function (SineInOut);
				break;

			case Type.ExpoIn:
				interp = new Function (ExpoIn);
				break;

			case Type.ExpoOut:
				interp = new Function (ExpoOut);
				break;

			case Type.ExpoInOut:
				interp = new Function (ExpoInOut);
				break;

			case Type.CircIn:
				interp = new Function (CircIn);
				break;

			case Type.CircOut:
				interp = new Function (CircOut);
				break;

			case Type.CircInOut:
				interp = new Function (CircInOut);
				break;
			}
			return interp;
		}

		/// <summary>
		/// Same mapping as GetFunction, but the Vector3Function delegate type makes the compiler
		/// bind the Vector3 overload of each curve name.
		/// </summary>
		public static Vector3Function GetVector3Function (Type type)
		{
			Vector3Function interp = null;
			switch (type) {
			case Type.Linear:
				interp = new Vector3Function (Linear);
				break;

			case Type.QuadIn:
				interp = new Vector3Function (QuadIn);
				break;

			case Type.QuadOut:
				interp = new Vector3Function (QuadOut);
				break;

			case Type.QuadInOut:
				interp = new Vector3Function (QuadInOut);
				break;

			case Type.CubicIn:
				interp = new Vector3Function (CubicIn);
				break;

			case Type.CubicOut:
				interp = new Vector3Function (CubicOut);
				break;

			case Type.CubicInOut:
				interp = new Vector3Function (CubicInOut);
				break;

			case Type.QuartIn:
				interp = new Vector3Function (QuartIn);
				break;

			case Type.QuartOut:
				interp = new Vector3Function (QuartOut);
				break;

			case Type.QuartInOut:
				interp = new Vector3Function (QuartInOut);
				break;

			case Type.QuintIn:
				interp = new Vector3Function (QuintIn);
				break;

			case Type.QuintOut:
				interp = new Vector3Function (QuintOut);
				break;

			case Type.QuintInOut:
				interp = new Vector3Function (QuintInOut);
				break;

			case Type.SineIn:
				interp = new Vector3Function (SineIn);
				break;

			case Type.SineOut:
				interp = new Vector3Function (SineOut);
				break;

			case Type.SineInOut:
				interp = new Vector3Function (SineInOut);
				break;

			case Type.ExpoIn:
				interp = new Vector3Function (ExpoIn);
				break;

			case Type.ExpoOut:
				interp = new Vector3Function (ExpoOut);
				break;

			case Type.ExpoInOut:
				interp = new Vector3Function (ExpoInOut);
				break;

			case Type.CircIn:
				interp = new Vector3Function (CircIn);
				break;

			case Type.CircOut:
				interp = new Vector3Function (CircOut);
				break;

			case Type.CircInOut:
				interp = new Vector3Function (CircInOut);
				break;
			}
			return interp;
		}

		/// <summary>
		/// Lazy sequence meant to be stepped once per frame, for example from a coroutine: each
		/// step yields the eased fraction of duration elapsed so far, then a final 1.
		/// </summary>
		public static IEnumerable Value (float duration, Type type)
		{
			float elapsed = 0;
			float t = 0;
			Function f = GetFunction (type);
			while (elapsed < duration) {
				// t is sampled before elapsed advances, so the first value is the curve at 0; with
				// duration 0.5 and frames of 0.2 s it yields f(0), f(0.4), f(0.8), then 1.
				t = f (0f, 1f, elapsed / duration);
				// Time.deltaTime is read when enumeration resumes, so each step adds the length of
				// the frame on which the caller continues.
				elapsed += Time.deltaTime;
				yield return t;
			}
			// Ending on exactly 1 lets callers land on the end value, because the loop stops
			// before the sampled fraction reaches 1. If duration is zero or negative, this 1 is
			// the only value produced.
			yield return 1f;
		}

		#region linear
		/// <summary>
		/// Straight line: with start 2, delta 6 and t 0.25 the result is 3.5.
		/// </summary>
		public static float Linear (float start, float delta, float t)
		{
			return delta * t + start;
		}
		#endregion

		#region quad
		/// <summary>
		/// Accelerating curve: progress is t squared, so halfway through only a quarter of delta
		/// has been added.
		/// </summary>
		public static float QuadIn (float start, float delta, float t)
		{
			return delta * t * t + start;
		}

		public static float QuadOut (float start, float delta, float t)
		{
			// Expands to delta·(2t − t²), a decelerating curve: t = 0.5 gives 0.75 of delta, and
			// the slope is zero at t = 1.
			return -delta * t * (t - 2) + start;
		}

		public static float QuadInOut (float start, float delta, float t)
		{
			// Doubling t splits the range into two halves that each cover delta / 2: the first
			// half is QuadIn-shaped and the second QuadOut-shaped.
			t *= 2;
			if (t < 1) {
				return delta / 2 * t * t + start;
			}
			t--;
			// After t-- the second half restarts at 0. For t = 0.75, the doubled 1.5 becomes 0.5,
			// giving −0.5·(0.5·(−1.5) − 1) = 0.875 of delta.
			return -delta / 2 * (t * (t - 2) - 1) + start;
		}
		#endregion

		#region cubic
		public static float CubicIn (float start, float delta, float t)
		{
			// Cubic ease in: halfway through adds 0.125 of delta.
			return delta * t * t * t + start;
		}

		public static float CubicOut (float start, float delta, float t)
		{
			// Shifting t to t − 1 mirrors CubicIn around the end: t = 0.5 becomes −0.5, and
			// (−0.125 + 1) gives 0.875 of delta.
			t--;
			return delta * (t * t * t + 1) + start;
		}

		public static float CubicInOut (float start, float delta, float t)
		{
			t *= 2;
			if (t < 1) {
				return delta / 2 * t * t * t + start;
			}
			// Subtracting 2 rather than 1 puts the second half on −1..0, where the cube plus 2
			// runs from 1 to 2, so the result climbs from delta/2 to delta.
			t -= 2;
			return delta / 2 * (t * t * t + 2) + start;
		}
		#endregion

		#region quart
		public static float QuartIn (float start, float delta, float t)
		{
			// Fourth power: halfway through adds 0.0625 of delta.
			return delta * t * t * t * t + start;
		}

		public static float QuartOut (float start, float delta, float t)
		{
			t--;
			// The fourth power of t − 1 is never negative, so the sign is flipped after
			// subtracting 1: t = 0.5 gives −(0.0625 − 1) = 0.9375 of delta.
			return -delta * (t * t * t * t - 1) + start;
		}

		public static float QuartInOut (float start, float delta, float t)
		{
			t *= 2;
			if (t < 1) {
				return delta / 2 * t * t * t * t + start;
			}
			t -= 2;
			// Second half: with t on −1..0, −(t⁴ − 2)/2 runs from 1/2 to 1 of delta.
			return -delta / 2 * (t * t * t * t - 2) + start;
		}
		#endregion

		#region quint
		public static float QuintIn (float start, float delta, float t)
		{
			// Fifth power: halfway through adds 0.03125 of delta.
			return delta * t * t * t * t * t + start;
		}

		public static float QuintOut (float start, float delta, float t)
		{
			t--;
			// The power is odd, so unlike QuartOut no sign flip is needed: t = 0.5 gives (−0.03125
			// + 1) = 0.96875 of delta.
			return delta * (t * t * t * t * t + 1) + start;
		}

		public static float QuintInOut (float start, float delta, float t)
		{
			t *= 2;
			if (t < 1) {
				return delta / 2 * t * t * t * t * t + start;
			}
			t -= 2;
			// Same layout as CubicInOut with a fifth power, rising from delta/2 to delta over the
			// second half.
			return delta / 2 * (t * t * t * t * t + 2) + start;
		}
		#endregion

		#region Sine
		public static float SineIn (float start, float delta, float t)
		{
			// cos(t·π/2) falls from 1 to 0, so subtracting it from delta climbs from start to
			// start + delta, slowly at first.
			return -delta * Mathf.Cos(t * (Mathf.PI/2)) + delta + start;
		}

		public static float SineOut (float start, float delta, float t)
		{
			// Quarter sine wave, fast at first and flat at t = 1; t = 0.5 adds about 0.707 of
			// delta.
			return delta * Mathf.Sin(t * (Mathf.PI/2)) + start;
		}

		public static float SineInOut (float start, float delta, float t)
		{
			// Half a cosine wave mapped to 0..1 and symmetric around t = 0.5, where it adds
			// exactly half of delta; no branch is needed, unlike the polynomial InOut curves.
			return -delta/2 * (Mathf.Cos(Mathf.PI * t) - 1f) + start;
		}
		#endregion

		#region Expo
		public static float ExpoIn (float start, float delta, float t)
		{
			// 2^(10(t−1)) is 1/1024 rather than 0 at t = 0, so the curve begins about 0.001 of
			// delta above start and reaches start + delta at t = 1.
			return delta * Mathf.Pow(2, 10 * (t - 1)) + start;
		}

		public static float ExpoOut (float start, float delta, float t)
		{
			// Mirror of ExpoIn: exactly start at t = 0, and 1 − 1/1024 of delta at t = 1.
			return delta * (-Mathf.Pow(2, -10 * t) + 1) + start;
		}

		public static float ExpoInOut (float start, float delta, float t)
		{
			// Each half is the matching Expo curve scaled to delta/2, and the second half is
			// lifted by delta/2.
			t *= 2;
			if (t < 1) {
				return delta / 2 * Mathf.Pow(2, 10 * (t - 1)) + start;
			}
			t--;
			return delta/2 * (-Mathf.Pow(2, -10 * t) + 2) + start;
		}
		#endregion

		#region Circ
		public static float CircIn (float start, float delta, float t)
		{
			// Quarter circle: 1 − sqrt(1 − t²) stays near 0 and then rises steeply. t must stay
			// within −1..1, or Mathf.Sqrt of a negative number gives NaN.
			return -delta * (Mathf.Sqrt(1 - t*t) - 1) + start;
		}

		public static float CircOut (float start, float delta, float t)
		{
			t--;
			// After t--, the argument is 1 − (t−1)², which is 0 at t = 0 and 1 at t = 1; t = 0.5
			// adds about 0.866 of delta.
			return delta * Mathf.Sqrt(1 - t*t) + start;
		}

		public static float CircInOut (float start, float delta, float t)
		{
			t *= 2;
			if (t < 1) {
				return -delta / 2 * (Mathf.Sqrt(1 - t * t) - 1) + start;
			}
			t -= 2;
			// The second half uses t on −1..0, where sqrt(1 − t²) + 1 climbs from 1 to 2, that is,
			// from delta/2 to delta.
			return delta / 2 * (Mathf.Sqrt(1 - t * t) + 1) + start;
		}
		#endregion

		#region Vector3

		#region linear
		/// <summary>
		/// The Vector3 overloads repeat the float formulas term for term, applying the same scalar
		/// curve to every axis of delta; the float versions carry the worked values.
		/// </summary>
		public static Vector3 Linear (Vector3 start, Vector3 delta, float t)
		{
			return delta * t + start;
		}
		#endregion

		#region quad
		public static Vector3 QuadIn (Vector3 start, Vector3 delta, float t)
		{
			return delta * t * t + start;
		}

		public static Vector3 QuadOut (Vector3 start, Vector3 delta, float t)
		{
			return -delta * t * (t - 2) + start;
		}

		public static Vector3 QuadInOut (Vector3 start, Vector3 delta, float t)
		{
			t *= 2;
			if (t < 1) {
				return delta / 2 * t * t + start;
			}
			t--;
			return -delta / 2 * (t * (t - 2) - 1) + start;
		}
		#endregion

		#region cubic
		public static Vector3 CubicIn (Vector3 start, Vector3 delta, float t)
		{
			return delta * t * t * t + start;
		}

		public static Vector3 CubicOut (Vector3 start, Vector3 delta, float t)
		{
			t--;
			return delta * (t * t * t + 1) + start;
		}

		public static Vector3 CubicInOut (Vector3 start, Vector3 delta, float t)
		{
			t *= 2;
			if (t < 1) {
				return delta / 2 * t * t * t + start;
			}
			t -= 2;
			return delta / 2 * (t * t * t + 2) + start;
		}
		#endregion

		#region quart
		public static Vector3 QuartIn (Vector3 start, Vector3 delta, float t)
		{
			return delta * t * t * t * t + start;
		}

		public static Vector3 QuartOut (Vector3 start, Vector3 delta, float t)
		{
			t--;
			return -delta * (t * t * t * t - 1) + start;
		}

		public static Vector3 QuartInOut (Vector3 start, Vector3 delta, float t)
		{
			t *= 2;
			if (t < 1) {
				return delta / 2 * t * t * t * t + start;
			}
			t -= 2;
			return -delta / 2 * (t * t * t * t - 2) + start;
		}
		#endregion

		#region quint
		public static Vector3 QuintIn (Vector3 start, Vector3 delta, float t)
		{
			return delta * t * t * t * t * t + start;
		}

		public static Vector3 QuintOut (Vector3 start, Vector3 delta, float t)
		{
			t--;
			return delta * (t * t * t * t * t + 1) + start;
		}

		public static Vector3 QuintInOut (Vector3 start, Vector3 delta, float t)
		{
			t *= 2;
			if (t < 1) {
				return delta / 2 * t * t * t * t * t + start;
			}
			t -= 2;
			return delta / 2 * (t * t * t * t * t + 2) + start;
		}
		#endregion

		#region Sine
		public static Vector3 SineIn (Vector3 start, Vector3 delta, float t)
		{
			// delta is added here as a whole vector, matching the + delta term of the float SineIn
			// so the result ends at start + delta.
			return -delta * Mathf.Cos(t * (Mathf.PI/2)) + delta + start;
		}

		public static Vector3 SineOut (Vector3 start, Vector3 delta, float t)
		{
			return delta * Mathf.Sin(t * (Mathf.PI/2)) + start;
		}

		public static Vector3 SineInOut (Vector3 start, Vector3 delta, float t)
		{
			return -delta/2 * (Mathf.Cos(Mathf.PI * t) - 1f) + start;
		}
		#endregion

		#region Expo
		public static Vector3 ExpoIn (Vector3 start, Vector3 delta, float t)
		{
			return delta * Mathf.Pow(2, 10 * (t - 1)) + start;
		}

		public static Vector3 ExpoOut (Vector3 start, Vector3 delta, float t)
		{
			return delta * (-Mathf.Pow(2, -10 * t) + 1) + start;
		}

		public static Vector3 ExpoInOut (Vector3 start, Vector3 delta, float t)
		{
			t *= 2;
			if (t < 1) {
				return delta / 2 * Mathf.Pow(2, 10 * (t - 1)) + start;
			}
			t--;
			return delta/2 * (-Mathf.Pow(2, -10 * t) + 2) + start;
		}
		#endregion

		#region Circ
		public static Vector3 CircIn (Vector3 start, Vector3 delta, float t)
		{
			return -delta * (Mathf.Sqrt(1 - t*t) - 1) + start;
		}

		public static Vector3 CircOut (Vector3 start, Vector3 delta, float t)
		{
			t--;
			return delta * Mathf.Sqrt(1 - t*t) + start;
		}

		public static Vector3 CircInOut (Vector3 start, Vector3 delta, float t)
		{
			t *= 2;
			if (t < 1) {
				return -delta / 2 * (Mathf.Sqrt(1 - t * t) - 1) + start;
			}
			t -= 2;
			return delta / 2 * (Mathf.Sqrt(1 - t * t) + 1) + start;
		}
		#endregion

		#endregion
	}
}
