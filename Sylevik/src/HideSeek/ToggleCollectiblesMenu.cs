/*
 * Slides the collectibles menu in and out on each toggle, and opens it once all items are
 * collected. Awake activates the panel, and Start zeroes its on-screen value and hides it. The
 * active field records whether the menu is shown. Closing slides the panel out and deactivates it
 * half a second after the slide ends, while opening reactivates it first.
 */
using System.Collections;
using System.Collections.Generic;
using Sylevik.UI;
using UnityEngine;
using UnityEngine.Events;

namespace HideSeek
{
    public class ToggleCollectiblesMenu : MonoBehaviour
    {

        public SlideRectTransform rect;
        
        public UnityEvent OnOpenMenu;
        public UnityEvent OnCloseMenu;

        bool active;

        public bool showToggling;
        public float toggleRot = 180;

        void Awake()
        {
            // Subscribed from Awake until OnDestroy, rather than only while enabled.
            HideSeekCollectibleManager.onAllItemsCollected += OnAllItemsCollected;

            rect.gameObject.SetActive(true);
        }

        void OnDestroy()
        {
            HideSeekCollectibleManager.onAllItemsCollected -= OnAllItemsCollected;
        }

        void Start()
        {
            rect.onScreen = 0f;

            active = false;
            rect.gameObject.SetActive(false);
        }

        void OnAllItemsCollected()
        {
            if (!active)
            {
                ToggleSlideRect(1f);
            }
        }

        public void ToggleSlideRect(float duration = 1f)
        {
            // Stopping coroutines cancels any pending deactivation, so reopening during a
            // slide-out keeps the panel visible.
            StopAllCoroutines();

            if (active)
            {
                rect.SlideOut(duration);

                StartCoroutine(DisableRect(duration));
                OnCloseMenu.Invoke();
            }
            else
            {
                if (!rect.gameObject.activeSelf)
                {
                    rect.gameObject.SetActive(true);
                    // Runs the slide's Update once right after activation, before sliding in.
                    rect.Update();
                }

                rect.SlideIn(duration);
                OnOpenMenu.Invoke();
            }

            // Flipped after both branches, so active now holds the state just requested.
            active = !active;

            if (showToggling)
            {
                // Each toggle rotates by toggleRot; 180 flips it back and forth.
                transform.Rotate(transform.forward, toggleRot);
            }
        }

        IEnumerator DisableRect(float delay)
        {
            yield return new WaitForSeconds(delay + .5f);

            rect.gameObject.SetActive(false);
        }
    }
}
