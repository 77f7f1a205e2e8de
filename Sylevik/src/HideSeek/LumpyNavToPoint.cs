/*
 * Steers the chosen character toward clicked characters while it is searching. It points the
 * inherited agent at whichever Lumpy is chosen. Clicks on the chosen one itself, or outside a
 * search, are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HideSeek
{
	public class LumpyNavToPoint : NavToPoint
	{

        void OnEnable()
        {
            Lumpy.onLumpyChosen += OnLumpyChosen;
            Lumpy.onClick += OnLumpyClicked;
        }

        void OnDisable()
        {
            Lumpy.onLumpyChosen -= OnLumpyChosen;
            Lumpy.onClick -= OnLumpyClicked;
        }

        void OnLumpyChosen(Lumpy lumpy)
        {
            agent = lumpy.GetComponent<NavMeshAgent>();
        }

        void OnLumpyClicked(Lumpy lumpy)
        {
            if (lumpy == Lumpy.theChosenOne)
            {
                return;
            }

            // Assumes a character has been chosen before any click arrives here.
            if (!Lumpy.theChosenOne.searching)
            {
                return;
            }

            if (lumpy.hidingSpot != null)
            {
                // For a character with a hiding spot, aims 3.5 local units behind the spot, so
                // scale on the spot stretches that distance.
                var position = lumpy.hidingSpot.transform.TransformPoint(-Vector3.forward * 3.5f);

                SetDestination(position);
            }
            else
            {
                SetDestination(lumpy.transform.position);
            }
        }

        public override void SetDestination(Vector3 position)
        {
            // The same guard covers the inherited pointer-event path, so nothing moves unless the
            // chosen character is searching.
            if (Lumpy.theChosenOne != null && Lumpy.theChosenOne.searching)
            {
                base.SetDestination(position);
            }
        }
	}
}
