/*
 * Eases a low-pass filter's cutoff each frame toward a value that the curve maps from the dot
 * product into the range minValue to maxValue.
 */
using UnityEngine;

namespace Sylevik.Math
{
	public class DotProductLowPassController : MonoBehaviour 
	{
		public AudioLowPassFilter filter;
		public DotProduct dotProduct;
		public AnimationCurve curve = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,1));
		public float minValue = 2000;
		public float maxValue = 5000;
		
		public float accel = 5;
		public float val = 5000;
		
		void Update () 
		{
			float target = Mathf.Lerp(minValue, maxValue, curve.Evaluate(dotProduct.val));
			
			// Example: with accel 5 at 60 frames per second, each frame closes about 8% of the
			// remaining gap.
			val = Mathf.Lerp(val, target, accel * Time.deltaTime);
			filter.cutoffFrequency = val;
		}
	}
}
