/*
 * Holds a min..max range and draws a random float from it on demand, keeping the last draw in val,
 * which is not serialized.
 */
using System;
using UnityEngine;

namespace Sylevik.Math
{
	[Serializable]
	public class RandomFloat
	{
		[NonSerialized]
		public float val;

		public float min;
		public float max = 1;

		public RandomFloat()
		{

		}

		public RandomFloat(float min, float max)
		{
			this.min = min;
			this.max = max;
		}

		public float Randomize()
		{
			val = UnityEngine.Random.Range(min, max);
			return val;
		}
	}
}
