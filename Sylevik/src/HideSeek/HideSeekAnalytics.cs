/*
 * Turns game events into analytics calls through the AnalyticsServiceManager from the Locator.
 * Choosing a Lumpy logs the choice and starts a timed GamePlayed event. The game-will-end event
 * closes it with the search time and, when a ThemeController is registered, the theme. Finds, news
 * feed showings, first-time collectibles and collecting every item each log a plain event.
 */
using Sylevik.Analytics;
using System.Collections.Generic;
using UnityEngine;
using Sylevik.Core;

namespace HideSeek {
//=============================================================
/**
 * @brief Used for analytics who needed that one extra class.
 */
public class HideSeekAnalytics : MonoBehaviour {
	void OnEnable(){
		Lumpy.onLumpyChosen += OnLumpyChosen;
		Lumpy.onLumpyFound += OnLumpyFound;
		EndGameHandler.onStaticGameWillEnd += OnGameWillEnd;
		NewsFeedWebView.onWillShow += OnNewsFeedWillShow;
		HideSeekCollectible.onItemCollected += OnItemCollected;
		HideSeekCollectibleManager.onAllItemsCollected += OnAllItemsCollected;
	}

	void OnDisable(){
		Lumpy.onLumpyChosen -= OnLumpyChosen;
		Lumpy.onLumpyFound -= OnLumpyFound;
		EndGameHandler.onStaticGameWillEnd -= OnGameWillEnd;
		NewsFeedWebView.onWillShow -= OnNewsFeedWillShow;
		HideSeekCollectible.onItemCollected -= OnItemCollected;
		HideSeekCollectibleManager.onAllItemsCollected -= OnAllItemsCollected;
	}

	void OnLumpyChosen(Lumpy lumpy){
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict ["characterName"] = lumpy.characterName;
		// The timed event begins here and ends in OnGameWillEnd, so one GamePlayed span covers the
		// time from choosing to the end announcement.
		Locator.Get<AnalyticsServiceManager>().BeginTimedEvent("GamePlayed", null);
		Locator.Get<AnalyticsServiceManager>().LogEvent("LumpyChosen", dict);
	}

	void OnLumpyFound(Lumpy lumpy){
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict ["characterName"] = lumpy.characterName;
		dict ["foundTime"] = lumpy.foundTime;
		dict ["relativeFoundTime"] = lumpy.relativeFoundTime;
		Locator.Get<AnalyticsServiceManager>().LogEvent("LumpyFound", dict);
	}

	void OnGameWillEnd(float duration){
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// Assumes a chosen Lumpy exists by the time the game-will-end event fires.
		dict ["characterName"] = Lumpy.theChosenOne.characterName;
		dict ["searchTime"] = Lumpy.theChosenOne.timeSpentSearching;
		var themeController = Locator.Get<ThemeController>();

		if (themeController != null)
			dict ["theme"] = themeController.theme;
		
		Locator.Get<AnalyticsServiceManager>().EndTimedEvent("GamePlayed", dict);
	}

	void OnNewsFeedWillShow(){
		Locator.Get<AnalyticsServiceManager>().LogEvent("NewsFeedShown", null);
	}

	void OnItemCollected(CollectibleType type){
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// The enum name is the logged value, the same string the stats use as the collectible key.
		dict ["collectible"] = type.ToString();
		Locator.Get<AnalyticsServiceManager>().LogEvent("CollectibleFound", dict);
	}

	void OnAllItemsCollected(){
		Locator.Get<AnalyticsServiceManager>().LogEvent("AllCollectiblesFound", null);
	}
}}
