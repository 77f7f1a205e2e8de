using UnityEngine;
using System.Collections.Generic;
using System;

namespace HideSeek {
//=============================================================
/**
 * @brief Activates a list of GameObjects when the game state changes.
 * @details Exists because the UI Button OnClick event has no method
 *    for changing state.
 */
public class GameUIElement : MonoBehaviour {
	public enum State {
		ThemeSelect,
		Intro,
		CharacterSelect,
		Countdown,
		MainGame,
		EndGame
	};

	public static State currentState;

	public List<State> enableInStates;
	public GameObject[] objects;

	static event Action<State> onStateChange = delegate {};

	/// <summary>
	/// Static listeners run first, then GameStateTrigger; the state is stored before either runs.
	/// </summary>
	public static void SetCurrentState(State newState){
		currentState = newState;
		onStateChange.Invoke(newState);
		GameStateTrigger.SetCurrentState(newState);
	}

	void OnEnable(){
		onStateChange += OnStateChange;
		// Applies the current state right away, since the element may have missed earlier changes
		// while disabled.
		UpdateObjects();
	}

	void OnDisable(){
		onStateChange -= OnStateChange;
	}

	void OnStateChange(State state){
		UpdateObjects();
	}

	public void UpdateObjects(){
		bool active = enableInStates.Contains(currentState);

		for (int i = 0; i < objects.Length; i++) {
			// Null entries are skipped.
			if (objects[i] != null)
				objects[i].SetActive(active);
		}
	}
}}
