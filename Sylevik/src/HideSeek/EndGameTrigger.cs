/*
 * Relays EndGameHandler's static end-of-game events into inspector events on this object, so scene
 * objects can react without a reference to the handler. It only hears them while enabled, so an
 * end announced while it is disabled is missed.
 */
using UnityEngine;
using UnityEngine.Events;
using Sylevik.Core;
using Sylevik.Core.Events;

namespace HideSeek {
//=============================================================
/**
 * @brief Calls unity events when EndGameHandler.onGameWillEnd or
 *    EndGameHandler.onGameDidEnd are called.
 * @ingroup SylevikCore Events
 */
public class EndGameTrigger : MonoBehaviour {
	public FloatEvent onGameWillEnd;
	public UnityEvent onGameDidEnd;

	void OnEnable(){
		EndGameHandler.onStaticGameWillEnd += OnGameWillEnd;
		EndGameHandler.onStaticGameDidEnd += OnGameDidEnd;
	}

	void OnDisable(){
		EndGameHandler.onStaticGameWillEnd -= OnGameWillEnd;
		EndGameHandler.onStaticGameDidEnd -= OnGameDidEnd;
	}

	void OnGameWillEnd(float duration){
		onGameWillEnd.Invoke (duration);
	}

	void OnGameDidEnd(){
		onGameDidEnd.Invoke ();
	}
}}
