/*
 * When a found event leaves every Lumpy found, waits one frame and then announces the end, with
 * its duration, through both the inspector event and the static event. After that duration it
 * raises the did-end pair. It registers itself with the Locator for its lifetime.
 */
using System.Collections;
using System;

using UnityEngine;
using UnityEngine.Events;

using Sylevik.Core;
using Sylevik.Core.Events;

namespace HideSeek {
//=============================================================
/**
 * @brief Handles the ending of the game after Lumpy has been found.
 */
public class EndGameHandler : MonoBehaviour {
	public FloatEvent onGameWillEnd;
	public UnityEvent onGameDidEnd;

	public float endGameDuration = 15.0f;

	public static event Action<float> onStaticGameWillEnd = delegate {};
	public static event Action onStaticGameDidEnd = delegate {};

	void OnEnable(){
		Lumpy.onLumpyFound += OnLumpyFound;
	}

	void OnDisable(){
		Lumpy.onLumpyFound -= OnLumpyFound;
	}

	void Awake(){
		Locator.Provide<EndGameHandler>(this);
	}

	void OnDestroy(){
		Locator.Provide<EndGameHandler>(null);
	}

	void OnLumpyFound(Lumpy lumpy){
		if (Lumpy.AllFound ()) {
			StartCoroutine (EndGame (endGameDuration));
		}
	}

	IEnumerator EndGame(float duration){
		// The one-frame wait lets the other found handlers finish before the end is announced.
		yield return null;
		onGameWillEnd.Invoke (duration);
		onStaticGameWillEnd.Invoke (duration);

		yield return new WaitForSeconds (duration);

		onGameDidEnd.Invoke ();
		onStaticGameDidEnd.Invoke ();
	}
}}
