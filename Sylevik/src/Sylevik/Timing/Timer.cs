using UnityEngine;

namespace Sylevik.Timing
{
	/// <summary>
	/// Runs from 0 to 1 over duration seconds, rate times as fast as the game's time, and stops at
	/// the end. A negative rate runs it back toward 0.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		public delegate void NormalizedTimeChange(float normalizedTime);
		public event NormalizedTimeChange onNormalizedTimeChange;

		public float duration = 1;
		public float rate = 1;

		float _normalizedTime;
		public float normalizedTime
		{
			get { return _normalizedTime; }
			set
			{
				value = Mathf.Clamp01(value);
				if (_normalizedTime != value)
				{
					_normalizedTime = value;
					if (onNormalizedTimeChange != null)
						onNormalizedTimeChange(_normalizedTime);
				}
			}
		}

		void Update()
		{
			if (duration > 0)
				normalizedTime += rate * Time.deltaTime / duration;
			else
				normalizedTime = rate < 0 ? 0 : 1;
		}
	}
}
