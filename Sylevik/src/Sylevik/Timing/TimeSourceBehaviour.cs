using UnityEngine;

namespace Sylevik.Timing
{
	/// <summary>
	/// A behaviour that takes its time from its own time source, so that it can be paused apart
	/// from the rest of the game. It has no messages of its own, so subclasses keep theirs.
	/// </summary>
	public class TimeSourceBehaviour : MonoBehaviour
	{
		public TimeSource timeSource = new TimeSource();
	}
}
