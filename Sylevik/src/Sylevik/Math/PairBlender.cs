/*
 * Finds which two neighbouring entries of a cyclic list of thresholds a value lies between, and
 * how far along that pair it is. Setting val recomputes index, nextIndex and blend through
 * UpdateValues, then raises the static onChange event. The list wraps: the last entry pairs with
 * the first, and that span runs up to max.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Sylevik.Math
{
	public class PairBlender : MonoBehaviour
	{
		public float[] values;
		/// <summary>
		/// The first entry serves as the lower bound, so range is max minus it.
		/// </summary>
		public float min { get { return (values != null && values.Length > 0 ? values[0] : 0f); } }
		public float max = 1f;
		public float range { get { return (max - min); } }

		public delegate void OnChange(int curIndex, int nextIndex, float blend);
		/// <summary>
		/// Static, so every subscriber hears changes from every PairBlender instance.
		/// </summary>
		public static event OnChange onChange;

		float _val;
		public float val
		{
			get { return _val; }
			set
			{
				// Assigning the current value again does nothing and raises no event.
				if (_val != value)
				{
					_val = value;
					ValueChanged();
					if (onChange != null)
						onChange(index, nextIndex, blend);
				}
			}
		}

		int _index;
		public int index { get { return _index; } }
		int lastIndex;

		int _nextIndex;
		public int nextIndex { get { return _nextIndex; } }

		float _blend;
		public float blend { get { return _blend; } }



		protected virtual void ValueChanged()
		{
			UpdateValues();
		}

		public void UpdateValues()
		{
			if (values == null)
				return;

			GetPairBlend(values, range, val, out _index, out _nextIndex, out _blend);
		}

		public static void GetPairBlend(float[] values, float range, float val, out int index, out int nextIndex, out float blend)
		{
			index = 0;
			nextIndex = 0;
			blend = 0;
			if (values == null)
				return;

			float startVal;
			float endVal;

			for (int i = 0; i < values.Length; i++)
			{
				int n = (i + 1) % values.Length;

				startVal = values[i];
				endVal = values[n];

				// Adding range (max − values[0]) moves the wrapped end to max. With values 0, 0.3,
				// 0.7 and max 1, val 0.8 matches pair 2→0 with blend (0.8−0.7)/(1−0.7) ≈ 0.33.
				if (endVal < startVal)
					endVal += range;

				// n == 0 lets the last pair take any value at or above its start. A val below
				// values[0] matches nothing and leaves 0, 0, 0.
				if (val >= startVal && (val < endVal || n == 0))
				{
					index = i;
					nextIndex = n;

					// Equal neighbouring entries give a zero-width span, so blend is set to 0
					// instead of dividing by zero.
					if (endVal != startVal)
					{
						blend = (val - startVal) / (endVal - startVal);
					}
					else
					{
						blend = 0f;
					}

					break;
				}
			}
		}

		/// <summary>
		/// Orders values ascending, so each pair spans an increasing segment and only the last pair
		/// wraps.
		/// </summary>
		public virtual void Sort()
		{
			List<float> list = new List<float>(values);
			list.Sort();
			values = list.ToArray();
		}
	}
}
