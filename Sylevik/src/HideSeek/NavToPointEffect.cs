/*
 * Spawns the inherited effect at every destination announced by a NavToPoint on the same object,
 * subscribing only while enabled.
 */
using UnityEngine;

namespace HideSeek
{
	public class NavToPointEffect : InstantiateAtPoint 
	{
        NavToPoint navToPoint;

        void OnEnable()
        {
            // The NavToPoint must be on this object.
            navToPoint = GetComponent<NavToPoint>();

            navToPoint.onDestinationChange += OnDestinationChange;
        }

        void OnDisable()
        {
            navToPoint.onDestinationChange -= OnDestinationChange;
        }

        void OnDestinationChange(Vector3 position)
        {
            Instantiate(position);
        }
	}
}
