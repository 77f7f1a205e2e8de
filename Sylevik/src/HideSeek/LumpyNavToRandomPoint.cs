/*
 * Records the randomly chosen point as the character's hiding spot; a point that is not a
 * HidingSpot gives null.
 */
using UnityEngine;

namespace HideSeek
{
	public class LumpyNavToRandomPoint : NavToRandomPoint
	{
        protected override void OnNavPointChosen(NavPoint point)
        {
            var lumpy = GetComponent<Lumpy>();

            lumpy.hidingSpot = point as HidingSpot;
        }
	}
}
