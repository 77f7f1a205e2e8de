using UnityEngine;

namespace Sylevik.Timing
{
	/// <summary>
	/// A time of day that runs by itself, speed times as fast as the game's time, and wraps at
	/// midnight.
	/// </summary>
	public class Clock : MonoBehaviour
	{
		public enum TimeUnit
		{
			Second,
			Minute,
			Hour,
			Day
		}

		const float secondsPerDay = 24 * 60 * 60;

		/// <summary>
		/// Seconds since midnight.
		/// </summary>
		public float time;
		public float speed = 1;

		void Update()
		{
			time = Mathf.Repeat(time + Time.deltaTime * speed, secondsPerDay);
		}

		/// <summary>
		/// The time of day in the unit: seconds, minutes or hours since midnight, or the day as a
		/// fraction from 0 to 1.
		/// </summary>
		public float GetUnitTime(TimeUnit unit)
		{
			switch (unit)
			{
			case TimeUnit.Minute:
				return time / 60;
			case TimeUnit.Hour:
				return time / (60 * 60);
			case TimeUnit.Day:
				return time / secondsPerDay;
			default:
				return time;
			}
		}
	}
}
