/*
 * Range of vectors with a random draw stored in val. Randomize picks each axis independently from
 * its own min..max pair, so the result lies in the box spanned by min and max.
 */
using System;
using UnityEngine;

namespace Sylevik.Math
{
	[Serializable]
	public class RandomVector3
	{
		[NonSerialized]
		public Vector3 val;

		public Vector3 min = Vector3.zero;
		public Vector3 max = Vector3.one;

		public RandomVector3()
		{}

		public RandomVector3(Vector3 min, Vector3 max)
		{
			this.min = min;
			this.max = max;
		}

		public void Randomize()
		{
			val = new Vector3
			(
				UnityEngine.Random.Range(min.x, max.x),
				UnityEngine.Random.Range(min.y, max.y),
				UnityEngine.Random.Range(min.z, max.z)
			);
		}
	}
}
