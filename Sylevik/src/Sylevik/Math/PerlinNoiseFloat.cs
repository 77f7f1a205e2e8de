/*
 * Produces a smoothly wandering float: each Update moves a point through 2D Perlin noise by
 * velocity per second and maps the sample onto min..max through the selected easing curve.
 */
using System;
using UnityEngine;

namespace Sylevik.Math
{
	[Serializable]
	public class PerlinNoiseFloat
	{
		[NonSerialized]
		public Vector2 noiseVector;

		[NonSerialized]
		public float val;

		public float min;
		public float max = 1;
		public Vector2 velocity = Vector2.one;
		public Interpolate.Type interpolation;
		Interpolate.Function interpFunc;

		public PerlinNoiseFloat()
		{
			// interpolation still holds its default, Linear, when this runs.
			interpFunc = Interpolate.GetFunction(interpolation);
		}

		public PerlinNoiseFloat(float min, float max)
		{
			interpFunc = Interpolate.GetFunction(interpolation);
			this.min = min;
			this.max = max;
		}

		public PerlinNoiseFloat(float min, float max, Vector2 velocity)
		{
			interpFunc = Interpolate.GetFunction(interpolation);
			this.min = min;
			this.max = max;
			this.velocity = velocity;
		}

		public void Update()
		{
			noiseVector += velocity * Time.deltaTime;
			val = Mathf.PerlinNoise(noiseVector.x, noiseVector.y);
			// The curve is looked up on every call, so a change to interpolation takes effect on
			// the next Update; with min 2, max 6 and a sample of 0.5, Linear gives 4.
			val = Interpolate.GetFunction(interpolation)(min, (max - min), val);
		}
	}
}
