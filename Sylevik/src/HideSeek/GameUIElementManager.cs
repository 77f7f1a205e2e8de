/*
 * Maps game events to UI states. A reset returns to ThemeSelect, and then theme chosen, character
 * select start, Lumpy chosen, search begin and game will end advance through Intro,
 * CharacterSelect, Countdown, MainGame and EndGame. Each change goes through
 * GameUIElement.SetCurrentState, which stores the static state and notifies the elements.
 */
using UnityEngine;

namespace HideSeek {
//=============================================================
/**
 * @brief Triggers the state change when certain game events happen.
 */
public class GameUIElementManager : MonoBehaviour {
	public GameUIElement.State defaultState;

	void Awake(){
		// The state is set in Awake so it is in place for elements that read it in their OnEnable;
		// elements that subscribed earlier are refreshed by the state-change event.
		GameUIElement.SetCurrentState(defaultState);
	}

	void OnEnable(){
		ResetGameActions.onReset += OnGameReset;
		ThemeController.onThemeChosen += OnThemeChosen;
		HideAndSeekCamera.onCharSelectStart += OnCharSelectStart;
		Lumpy.onLumpyChosen += OnLumpyChosen;
		Lumpy.onSearchBegin += OnSearchBegin;
		EndGameHandler.onStaticGameWillEnd += OnGameWillEnd;
	}

	void OnDisable(){
		ResetGameActions.onReset -= OnGameReset;
		ThemeController.onThemeChosen -= OnThemeChosen;
		HideAndSeekCamera.onCharSelectStart -= OnCharSelectStart;
		Lumpy.onLumpyChosen -= OnLumpyChosen;
		Lumpy.onSearchBegin -= OnSearchBegin;
		EndGameHandler.onStaticGameWillEnd -= OnGameWillEnd;
	}
	
	void OnGameReset(){
		GameUIElement.SetCurrentState(GameUIElement.State.ThemeSelect);
	}
	
	void OnThemeChosen(string theme)	{
		GameUIElement.SetCurrentState(GameUIElement.State.Intro);
	}

	void OnCharSelectStart(){
		GameUIElement.SetCurrentState(GameUIElement.State.CharacterSelect);
	}
	
	void OnLumpyChosen(Lumpy lumpy){
		GameUIElement.SetCurrentState(GameUIElement.State.Countdown);
	}
	
	void OnSearchBegin(){
		GameUIElement.SetCurrentState(GameUIElement.State.MainGame);
	}

	void OnGameWillEnd(float duration){
		GameUIElement.SetCurrentState(GameUIElement.State.EndGame);
	}
}}
