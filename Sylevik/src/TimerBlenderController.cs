/*
 * Maps the timer's normalized time onto each blender by its max whenever that time changes.
 */
using UnityEngine;
using Sylevik.Timing;
using Sylevik.Math;

public class TimerBlenderController : MonoBehaviour
{
	public Timer timer;

	public PairBlender[] blenders;

	void OnEnable()
	{
		timer.onNormalizedTimeChange += onTimeChange;
	}

	void OnDisable()
	{
		timer.onNormalizedTimeChange -= onTimeChange;
	}

	void onTimeChange(float time)
	{
		foreach (var blender in blenders)
		{
			// A time of 0.25 with a max of 4 sets val to 1.
			blender.val = time * blender.max;
		}
	}
}
