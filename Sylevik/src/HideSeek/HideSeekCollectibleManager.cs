/*
 * Turns collectible pickup on when a search begins and off on a game reset, through the shared
 * HideSeekCollectible.isCollectible flag set from static event handlers. Each collected item shows
 * the popup and hides the toggle button for the popup's display time plus half a second. Once
 * every collectible type has been collected, it raises onAllItemsCollected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace HideSeek
{
    public class HideSeekCollectibleManager : MonoBehaviour
    {
        /// <summary>
        /// Starts with an empty delegate so Invoke works even when nothing has subscribed.
        /// </summary>
        public static event System.Action onAllItemsCollected = delegate { };

        public ToggleCollectiblesMenu toggleButton;
        public HideSeekCollectiblePopup popup;

        void OnEnable() {
            ResetGameActions.onReset += DisableCollectibles;
            Lumpy.onSearchBegin += EnableCollectibles;

            HideSeekCollectible.onItemCollected += OnItemCollected;
        }

        void OnDisable() {
            ResetGameActions.onReset -= DisableCollectibles;
            Lumpy.onSearchBegin -= EnableCollectibles;

            HideSeekCollectible.onItemCollected -= OnItemCollected;
        }

        public void DisableCollectibles() {
            HideSeekCollectible.isCollectible = false;
        }

        public void EnableCollectibles() {
            HideSeekCollectible.isCollectible = true;
        }

        void OnItemCollected(CollectibleType type)
        {
            popup.ShowPopup(type);
            // The previous hide coroutine is stopped before the new one starts, so a second pickup
            // during the wait restarts the timer. The button then reappears 0.5 s after the latest
            // popup's duration rather than the earlier one's.
            StopAllCoroutines();
            StartCoroutine(TempHideToggleButton(popup.popupDisplayDuration));

            if (AllCollectiblesFound()) {
                onAllItemsCollected.Invoke();
            }
        }

        IEnumerator TempHideToggleButton(float duration)
        {
            toggleButton.gameObject.SetActive(false);
            yield return new WaitForSeconds(duration + 0.5f);
            toggleButton.gameObject.SetActive(true);
        }

        public static bool AllCollectiblesFound() {
            // Assumes the collectible types are numbered 0 to TOTAL_COLLECTIBLES - 1.
            for (int i = 0; i < (int)CollectibleType.TOTAL_COLLECTIBLES; i++) {
                if (!HideSeekCollectible.CheckItemCollected((CollectibleType)i)) {
                    return false;
                }
            }
            return true;
        }
    }
}
