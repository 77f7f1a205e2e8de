/*
 * Shows objects and hides reverseObjects once every collectible is found, and does the reverse
 * before that; the two flags choose whether this runs on enable, on the all-collected event, or
 * both.
 */
using UnityEngine;

namespace HideSeek {

//=============================================================
/**
 * @brief Show and hide objects based on whether all collectibles are found.
 */
public class CollectiblesReward : MonoBehaviour {
	public bool checkOnEnable;
	public bool checkOnCollect;

	public GameObject[] objects;
	public GameObject[] reverseObjects;

	/// <summary>
	/// Only enabled rewards listen, and checkOnEnable lets a disabled one catch up when it
	/// reappears.
	/// </summary>
	void OnEnable(){
		HideSeekCollectibleManager.onAllItemsCollected += OnAllItemsCollected;
		if (checkOnEnable)
			UpdateDisplay();
	}

	void OnDisable(){
		HideSeekCollectibleManager.onAllItemsCollected -= OnAllItemsCollected;
	}

	void OnAllItemsCollected(){
		if (checkOnCollect) {
			UpdateDisplay();
		}
	}

	public void UpdateDisplay() {
		bool allFound = HideSeekCollectibleManager.AllCollectiblesFound();

		for (int i = 0; i < objects.Length; i++) {
			objects[i].SetActive(allFound);
		}

		for (int i = 0; i < reverseObjects.Length; i++) {
			reverseObjects [i].SetActive(!allFound);
		}
	}
}}
