/*
 * Sets the playback speed on this object's Animator, or on each Animator in targets when
 * targetThisObject is off.
 */
using UnityEngine;

namespace Sylevik.Core.Actions
{
	public class AnimatorActions : MonoBehaviour
	{
		public Animator[] targets;
		public bool targetThisObject = true;
		
		public void SetSpeedFromDuration(float duration)
		{
			// Speed is the reciprocal of the duration, so a duration of 2 gives speed 0.5; a
			// duration of 0 gives infinity.
			SetSpeed(1f / duration);
		}
		
		public void SetSpeed(float speed)
		{
			if (targetThisObject)
			{
				Animator a = GetComponent<Animator>();
				// Does nothing when this object has no Animator.
				if (a)
				{
					a.speed = speed;
				}
			}
			else
			{
				for (int i=0; i<targets.Length; i++)
				{
					targets[i].speed = speed;
				}
			}
		}
	}
}
