/*
 * Shows the swipe and tap tutorials until each is recorded as played, using the
 * PlayerPrefsSaveData found through Locator. Once StartLumpySearch is called, Update watches for
 * another Lumpy near the chosen one and then starts the tap tutorial; the Stop methods hide a
 * tutorial and save it as played.
 */
using Sylevik.Core;
using UnityEngine;

namespace HideSeek
{
    public class TutorialController : MonoBehaviour
    {
        public GameObject swipeTutorial;
        public GameObject tapTutorial;

        private bool searchForLumpy = false;
        /// <summary>
        /// Layer mask handed to OverlapSphere, which limits the colliders the proximity check sees.
        /// </summary>
        private int mask = 512;

        public PlayerPrefsSaveData saveData
        {
            get { return Locator.Get<PlayerPrefsSaveData>(); }
        }

        public void PlaySwipeTutorial()
        {
            if (!saveData.swipeTutorialHasPlayed)
            {
                swipeTutorial.SetActive(true);
            }
        }

        public void StopSwipeTutorial()
        {
            swipeTutorial.SetActive(false);
            saveData.SetSwipeTutorial();
        }

        public void StartLumpySearch()
        {
            searchForLumpy = true;
        }

        public void PlayTapTutorial()
        {
            if (!saveData.tapTutorialHasPlayed)
            {
                // Clearing the flag ends the Update scan once the tutorial starts.
                searchForLumpy = false;
                tapTutorial.SetActive(true);
            }
        }

        public void StopTapTutorial()
        {
            tapTutorial.SetActive(false);
            saveData.SetTapTutorial();
        }

        void Update()
        {
            if (!saveData.tapTutorialHasPlayed && searchForLumpy)
            {
                // Radius 12 around the chosen Lumpy; colliders belonging to the chosen Lumpy are
                // skipped below.
                var colliders = Physics.OverlapSphere(Lumpy.theChosenOne.transform.position, 12, mask);
                foreach (var c in colliders)
                {
                    Lumpy other = c.GetComponentInParent<Lumpy>();
                    if (other != null && other != Lumpy.theChosenOne)
                    {
                        PlayTapTutorial();
                        break;
                    }
                }
            }
        }
    }
}
