/*
 * Scrubs every clip of the Animation component to the timer's normalized time, updating only when
 * the timer reports a change rather than every frame.
 */
#region using

using UnityEngine;
using Sylevik.Timing;
using Sylevik.Math;

#endregion

public class TimerAnimationController : MonoBehaviour
{
	public Timer timer;

	Animation _animation;

	public Animation animation
	{
		get
		{
            if (_animation == null)
            {
                _animation = this.GetComponent<Animation>();
            }

            return _animation;
		}
	}

	void OnEnable()
	{
		timer.onNormalizedTimeChange += TimeChanged;
	}

	void OnDisable()
	{
		timer.onNormalizedTimeChange -= TimeChanged;
	}

	void Awake()
	{
		// Zero speed keeps the clips from advancing, and enabling the states makes them apply
		// without a call to Play; Awake runs before OnEnable subscribes.
		foreach (AnimationState state in animation)
		{
			state.speed = 0;
			state.enabled = true;
		}
	}

	void TimeChanged(float time)
	{
		foreach (AnimationState state in animation)
		{
			state.normalizedTime = time;
		}
	}
}
