/*
 * Collects an item on click or tvOS select while the static isCollectible flag is on, counting it
 * in the stats and saving. Only the first collection of a type raises the static events. Each
 * instance of that type then disables its collider. The first instance to start loads the stats
 * file once for all instances and turns off multi-touch.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Sylevik.Core;

namespace HideSeek {

//=============================================================
/**
 * @brief Component for the collectible items in Hide and Seek.
 */
public class HideSeekCollectible : MonoBehaviour, IPointerClickHandler {
	//======================================
	public static event Action<CollectibleType> onItemCollected = delegate {};
	public static event Action<Transform> onItemCollectedPosition = delegate {};

	public static bool isCollectible = false;
	public static HideSeekStats stats { get { return Locator.Get<HideSeekStats>();} }
	public static HideSeekStatsFile statsFile { get { return Locator.Get<HideSeekStatsFile>();} }
	public static PlayerPrefsSaveData saveData { get { return Locator.Get<PlayerPrefsSaveData>();} }
	//======================================
	/// @cond HIDDEN
	private static bool statsLoaded = false;
	
	public CollectibleType collectibleType;
	
	public GameObject starHighlight;
	/// @endcond

	//======================================
	void Start(){
		if (!statsLoaded) {
			statsFile.Load();
			
			Input.multiTouchEnabled = false;
			
			statsLoaded = true;
		}
	}
	
	//======================================
	void OnEnable(){
		onItemCollected += OnItemCollected;
	}

	void OnDisable(){
		onItemCollected -= OnItemCollected;
	}
	
	//======================================
	public static bool CheckItemCollected(CollectibleType type){
		// A type counts as collected once its stats count is above zero, keyed by the enum name.
		return stats.GetCollectibleCount(type.ToString()) > 0;
	}
	
	//======================================
	public void OnTVOSClick(){
		if (isCollectible) {
			stats.IncrementCollectibleCount(collectibleType.ToString());
			
			// A count of exactly 1 marks the first collection; later selections still increment
			// and save but raise nothing.
			if (stats.GetCollectibleCount (collectibleType.ToString()) == 1) {
				// Raised before the collider is disabled, as listeners read its bounds.
				onItemCollectedPosition.Invoke(transform);
				onItemCollected.Invoke(collectibleType);
			}
			
			statsFile.Save();
		}
	}

	public void OnPointerClick(PointerEventData e) {
		OnTVOSClick();
	}
	//======================================

	private void UpdateCollider(){
		Collider collider = GetComponent<Collider>();
		if (collider != null) {
			// The collider is turned off for found types, so collected items stop receiving
			// clicks.
			collider.enabled = !CheckItemCollected(collectibleType);
		}
	}

	void OnItemCollected(CollectibleType type){
		if (type == collectibleType) {
			UpdateCollider();
		}
	}
}}
