/*
 * Smooths a stream of samples by averaging the most recent few, scaling the mean by weight and
 * clamping it to ±max, then lets the result fade toward zero. Add stores a sample and marks the
 * cached value stale; reading value recomputes it only then. Clear freezes the current average
 * into value before discarding the samples, so Decay can keep easing it to zero each frame until
 * finished reports true.
 */
using UnityEngine;
using System.Collections.Generic;
using Sylevik.Core.Extensions;

namespace Sylevik.Math
{
	public abstract class Momentum<T>
	{
		public bool enabled = true;

		/// <summary>
		/// Number of most recent samples kept; Add drops the oldest once the count exceeds it.
		/// </summary>
		public int depth = 3;
		public float weight = 1;
		public float friction = 8f;
		public T max;

		[HideInInspector]
		public List<T> values = new List<T>();

		T _value;
		public T value
		{
			get
			{
				// Recomputes only after Add has changed the sample list; a value assigned through
				// the setter is returned unchanged otherwise.
				if (dirty)
					UpdateValue();
				return _value;
			}
			set { _value = value; }
		}

		public bool finished
		{
			get { return IsFinished(); }
		}

		bool dirty;

		void UpdateValue()
		{
			// With no samples the value falls back to default(T), which is zero for float, Vector2
			// and Vector3.
			if (values.Count == 0)
				_value = default(T);
			else
				_value = CalculateValue();

			dirty = false;
		}

		public void Add(T val)
		{
			values.Add(val);
			if (values.Count > depth)
				values.RemoveAt(0);
			dirty = true;
		}

		public void Clear()
		{
			// Settling the pending average first keeps it in _value after the list is emptied.
			if (dirty)
				UpdateValue();

			values.Clear();
		}

		public abstract T CalculateValue();

		public abstract void Decay();

		public abstract bool IsFinished();
	}


	[System.Serializable]
	public class MomentumFloat : Momentum<float>
	{
		public override float CalculateValue()
		{
			float total = 0;
			for (int i = 0; i < values.Count; i++)
			{
				total += values[i];
			}
			// Mean of the kept samples: samples 2, 4 and 6 with weight 1.5 and max 5 give 4 × 1.5
			// = 6, which is clamped to 5.
			total /= values.Count;
			return Mathf.Clamp(total * weight, -max, max);
		}

		/// <summary>
		/// Reading value first settles any pending average. Mathf.Lerp clamps its factor to 0..1,
		/// so friction 8 at 0.02 s per frame removes 16% of the value each frame.
		/// </summary>
		public override void Decay()
		{
			//decay momentum
			value = Mathf.Lerp(value, 0, friction * Time.deltaTime);
		}

		public override bool IsFinished()
		{
			return value == 0;
		}
	}

	[System.Serializable]
	public class MomentumVector2 : Momentum<Vector2>
	{
		public override Vector2 CalculateValue()
		{
			Vector2 total = Vector2.zero;
			for (int i = 0; i < values.Count; i++)
			{
				total += values[i];
			}
			total /= values.Count;
			return (total * weight).Clamp(-max, max);
		}

		public override void Decay()
		{
			//decay momentum
			value = Vector2.Lerp(value, Vector2.zero, friction * Time.deltaTime);
		}

		public override bool IsFinished()
		{
			return value == Vector2.zero;
		}
	}

	[System.Serializable]
	public class MomentumVector3 : Momentum<Vector3>
	{
		public override Vector3 CalculateValue()
		{
			Vector3 total = Vector3.zero;
			for (int i = 0; i < values.Count; i++)
			{
				total += values[i];
			}
			total /= values.Count;
			// Clamps each axis separately between −max and max through component-wise Min and Max.
			return Vector3.Max(-max, Vector3.Min(total * weight, max));
		}

		public override void Decay()
		{
			//decay momentum
			value = Vector3.Lerp(value, Vector3.zero, friction * Time.deltaTime);
		}

		public override bool IsFinished()
		{
			return value == Vector3.zero;
		}
	}
}
