using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace HideSeek
{
	// On touch devices, for the search ring we 
	// take finger positions as they move and color the lumpy
	// under the ring, but on the tvOS
	// we want to default to the lumpy closest
	// where we click, and if there are no
	// lumpies near there then we want to
	// default to items such as the flying carpet.
	public class tvOSClickController : MonoBehaviour
	{
		public string clickButton = "Submit";

		// Used to determine which items the ray search ring
		// should bounce against when we click.
		public LayerMask layerMask;

		private bool listenForClicks;
		private Dictionary<Lumpy, float> closeLumpies;
		private Dictionary<HideSeekCollectible, float> closeCollectibles;
		private bool searchFinished;
		
		#region MONOBEHAVIOR METHODS

		void OnEnable()
		{
			Lumpy.onSearchBegin += ListenForClicks;
			
			// do not show ring when the game is ending
			EndGameHandler.onStaticGameWillEnd += StopListenForClicks;
			
			// For clicks with no lumpies: based on LumpySearchRing.
			LumpySearchRing.onProjectorFadeOut += ListenForClicks;
			LumpySearchRing.onProjectorGrown += SearchRingFinished;
			ResetGameActions.onReset += StopListenForClicks;

			// The collectible menu takes the remote, so search clicks pause while it is open.
			tvOSCollectibleButton.onCollectibleMenuOpen += StopListenForClicks;
			tvOSCollectibleButton.onCollectibleMenuClose += ListenForClicks;
		}

		void OnDisable()
		{
			Lumpy.onSearchBegin -= ListenForClicks;
			EndGameHandler.onStaticGameWillEnd -= StopListenForClicks;
			LumpySearchRing.onProjectorFadeOut -= ListenForClicks;
			LumpySearchRing.onProjectorGrown -= SearchRingFinished;
			ResetGameActions.onReset -= StopListenForClicks;
			tvOSCollectibleButton.onCollectibleMenuOpen -= StopListenForClicks;
			tvOSCollectibleButton.onCollectibleMenuClose -= ListenForClicks;
		}
		
		#endregion
		
		void ListenForClicks()
		{
			listenForClicks = true;
		}

		void StopListenForClicks()
		{
			StopListenForClicks(0f);
		}
		
		/// <summary>
		/// The duration is not used; both flags reset so a pending ring result is dropped.
		/// </summary>
		void StopListenForClicks(float duration)
		{
			listenForClicks = false;
			searchFinished = false;
		}
		
		public void SearchRingFinished()
		{
			// Runs when the projector has grown; both dictionaries are filled by then because
			// searchFinished is set only after Update fills them.
			if (!searchFinished) return;
			
			// Characters beat items; with nothing in range, no click is sent.
			if (closeLumpies.Count > 0)
			{
				// sort by closest first
				List<KeyValuePair<Lumpy, float>> sortedLumpies = closeLumpies.OrderBy(kv => kv.Value).ToList();
				sortedLumpies[0].Key.OnTVOSClick();
			}
			else if (closeCollectibles.Count > 0)
			{
				// sort by closest first
				List<KeyValuePair<HideSeekCollectible, float>> sortedCollectibles = closeCollectibles.OrderBy(kv => kv.Value).ToList();
				sortedCollectibles[0].Key.OnTVOSClick();
			}
		}
		
		void  Update()
		{
			// A click is taken only once per search: StopListenForClicks clears the flag at once,
			// and it is set again only by search begin, projector fade-out or closing the
			// collectible menu.
			if (listenForClicks && GameUIElement.currentState == GameUIElement.State.MainGame && Input.GetButtonDown(clickButton))
			{
				StopListenForClicks();
				
				// Start the tvOS Search Ring!
				Lumpy.theChosenOne.ShowSearchRing();
				
				// Fresh dictionaries per click, so SearchRingFinished only sees what this click
				// found.
				closeLumpies = new Dictionary<Lumpy, float>();
				closeCollectibles = new Dictionary<HideSeekCollectible, float>();
				
				// Copied from LumpySearchRing.ProjectorGrown.
				// Use Physics.OverlapSphere to find everything within 12 units of the Chosen One.
				const float searchRadius = 12f;
				Collider[] contacts = Physics.OverlapSphere(Lumpy.theChosenOne.transform.position, searchRadius);
				
				// Store lumpies and items in seperate dictionaries, so that lumpies can be prioritized over items.
				foreach (Collider contact in contacts)
				{
					Transform t = contact.transform;
					
					// ignore raycasts on any Lumpies other tha the CI, since they are very hard to find
					Lumpy lumpyInSearchRange = t.GetComponentInParent<Lumpy>();
					// Lumpy colliders skip the line-of-sight test and win over items even when
					// hidden.
					if (lumpyInSearchRange != null && !lumpyInSearchRange.isTheChosenOne)
					{
						// Squared distance is enough for ordering and skips the square root; 3
						// units away stores 9.
						if (!closeLumpies.ContainsKey(lumpyInSearchRange))
							closeLumpies.Add(lumpyInSearchRange, (Lumpy.theChosenOne.transform.position - contact.bounds.center).sqrMagnitude);
						continue;
					}
					
					// Linecast to find whether the target is obscured.
					RaycastHit hitInfo;
					bool hasLineOfSightToTarget = Physics.Linecast(Camera.main.transform.position, contact.bounds.center, out hitInfo, layerMask.value, QueryTriggerInteraction.Collide);
					// Counts only if the first thing hit from the camera is this very collider, so
					// items behind walls are skipped.
					if (!hasLineOfSightToTarget || hitInfo.collider != contact) continue;
					
					// Check whether this target is a collectible, and whether the player already owns it.
					HideSeekCollectible collectible = t.GetComponentInParent<HideSeekCollectible>();
					// One object with several colliders could reach Add twice; both branches keep
					// its first collider.
					if (collectible == null || closeCollectibles.ContainsKey(collectible) || HideSeekCollectible.CheckItemCollected(collectible.collectibleType)) continue;
					closeCollectibles.Add(collectible, (Lumpy.theChosenOne.transform.position - contact.bounds.center).sqrMagnitude);
				}
				
				// Lets SearchRingFinished act; a grown event without a fresh click does nothing.
				searchFinished = true;
			}
		}
	}
}
