/*
 * Keeps this object's world position at a blend point between target and otherTarget, set at once
 * by Match or eased toward by Approach.
 */
using UnityEngine;

namespace Sylevik 
{
	public class MatchTransformMiddle : MatchTransformBase 
	{
		public Transform otherTarget;
		/// <summary>
		/// Vector3.Lerp clamps this to 0..1. Target (0,0,0), otherTarget (10,0,0) and 0.25 give
		/// (2.5,0,0).
		/// </summary>
		public float blend = 0.5f;
		private Vector3 lastPosition;
		
		protected override void Match () 
		{
			this.transform.position = Vector3.Lerp(target.position, otherTarget.position, blend);
		}

		protected override void Approach() 
		{
			// The blend point is recomputed every frame, so it tracks both targets as they move.
			Vector3 middle = Vector3.Lerp(target.position, otherTarget.position, blend);
			this.transform.position = Vector3.Lerp(this.transform.position, middle, accel * Time.deltaTime);
		}

		protected override bool ShouldSleep() 
		{
			return lastPosition == transform.position;
		}

		protected override void UpdateLastValues() 
		{
			lastPosition = transform.position;
		}
	}
}
