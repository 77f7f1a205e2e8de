using System;
using UnityEngine;

namespace Sylevik.Timing
{
	/// <summary>
	/// The engine's time as a behaviour sees it: while paused no time passes.
	/// </summary>
	[Serializable]
	public class TimeSource
	{
		public bool paused;

		public float deltaTime
		{
			get { return paused ? 0 : Time.deltaTime; }
		}
	}
}
