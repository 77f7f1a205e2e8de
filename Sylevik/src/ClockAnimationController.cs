/*
 * Drives every clip of the Animation component from a clock instead of from normal playback.
 */
#region using

using UnityEngine;
using Sylevik.Timing;
using Sylevik.Math;

#endregion

public class ClockAnimationController : MonoBehaviour
{
	public Clock clock;

	public Clock.TimeUnit unit;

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

	void Start()
	{
		animation.Play ();
		// Zero speed stops the clips from advancing on their own, and Update then sets their
		// position each frame.
		foreach (AnimationState state in animation)
		{
			state.speed = 0;
		}
	}

	void Update()
	{
		var time = clock.GetUnitTime (unit);

		foreach (AnimationState state in animation)
		{
			// For Day the clock value is used as a fraction of the clip length, so 0.5 puts each
			// clip halfway; other units are used as seconds into the clip.
			if (unit == Clock.TimeUnit.Day)
			{
				state.normalizedTime = time;
			}
			else
			{
				state.time = time;
			}
		}
	}
}
