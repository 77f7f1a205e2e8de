/*
 * Points the main camera at Lumpies through two follow components and drives its animator through
 * the game. The stages are a delayed pan after a theme is chosen, following the chosen Lumpy, a
 * default view near the end of the count, and a zoom on each found Lumpy. After a find, the camera
 * pans to the hiding spot and returns to the chosen one after a delay, or holds the midpoint once
 * all are found. A reset cancels timers, clears targets, and restores the transforms and the
 * animator. The camera registers with the Locator, which is how DragRotateCamera finds the
 * rotator.
 */
using System;
using UnityEngine;
using Sylevik.Core;

namespace HideSeek {
/**
 * @brief Manages the position and animation for the main camera in Hide and Seek.
 */
public class HideAndSeekCamera : MonoBehaviour {
	public static event Action onCharSelectStart = delegate {};

	public MatchTransformBase matchTransform;
	public MatchRotationWorldAxis matchRotation; 

	public Transform rotator;
	public DragRotateCamera dragRotator;
	public Animator animator;

	public LumpyAnimatorResetter lumpyResetter;

	public Transform lumpyMidPoint;
	public TransformResetter[] transformResetters;

	public float foundCamZoomDuration = 5.0f;
	public float foundCamRotateDuration = 5.0f;
	public float initialDelay = 1.0f;

	void OnEnable(){
		Lumpy.onLumpyChosen += OnLumpyChosen;
		Lumpy.onLumpyClosedEyes += OnLumpyClosedEyes;
		Lumpy.onLumpyFound += OnLumpyFound;
		ThemeController.onThemeChosen += OnThemeChosen;
		ResetGameActions.onReset += OnGameReset;
	}

	void OnDisable(){
		Lumpy.onLumpyChosen -= OnLumpyChosen;
		Lumpy.onLumpyClosedEyes -= OnLumpyClosedEyes;
		Lumpy.onLumpyFound -= OnLumpyFound;
		ThemeController.onThemeChosen -= OnThemeChosen;
		ResetGameActions.onReset -= OnGameReset;
	}
	
	void Awake(){
		Locator.Provide<HideAndSeekCamera>(this);
	}

	void OnDestroy(){
		Locator.Provide<HideAndSeekCamera>(null);
	}

	void OnThemeChosen(string theme) {
		Invoke("BeginTitleCameraAnim", initialDelay);
	}

	void OnLumpyChosen(Lumpy lumpy){
		SetTargetToChosenOne();
	}

	void OnLumpyClosedEyes(Lumpy lumpy, float duration){
		CancelInvoke("TriggerDefaultView");
		// The default view fires at 85% of the count, so a 10-second count switches views at 8.5
		// seconds; cancelling first keeps only one call pending.
		Invoke("TriggerDefaultView", duration * 0.85f);
	}

	void OnLumpyFound(Lumpy lumpy){
		if (lumpy.hidingSpot != null && dragRotator != null) {
			dragRotator.AnimateTo (lumpy.hidingSpot.cameraRotation, foundCamRotateDuration);
		}

		// A pending return from an earlier find is cancelled, so the new find gets its full zoom
		// time before the camera goes back.
		CancelInvoke("SetTargetToChosenOne");
		animator.SetBool("ZoomIn", true);

		if (Lumpy.AllFound ()) {
			SetTargetToMidPoint ();
		} else {
			SetLumpyTarget(lumpy);
			Invoke("SetTargetToChosenOne", foundCamZoomDuration);
		}
	}

	void OnGameReset(){
		// Pending pans, views and returns to the chosen Lumpy belong to the game that is over.
		CancelInvoke();
		SetLumpyTarget(null);
		// Clearing speed stops leftover drag inertia from spinning the restored view.
		dragRotator.speed = 0.0f;

		for (int i = 0; i < transformResetters.Length; i++) {
			transformResetters[i].OnReset();
		}

		animator.SetBool("ZoomIn", false);
		animator.ResetTrigger("StartPan");
		animator.SetTrigger("Reset");
	}

	public void BeginTitleCameraAnim(){
		animator.SetTrigger("StartPan");
	}

	public void TriggerCharSelectAnimation(){
		onCharSelectStart.Invoke();
		lumpyResetter.StartCharacterSelect();
	}

	public void TriggerDefaultView(){
		if (animator != null)
			animator.SetTrigger("Default");
	}

	public void SetLumpyTarget(Lumpy lumpy) {
		if (lumpy != null) {
			matchTransform.target = lumpy.followTransform;
			matchRotation.target = lumpy.followTransform;
		} else {
			matchTransform.target = null;
			matchRotation.target = null;
		}
	}

	public void SetTargetToMidPoint() {
		matchTransform.target = lumpyMidPoint;
		matchRotation.target = lumpyMidPoint;
	}

	public void SetTargetToChosenOne() {
		SetLumpyTarget(Lumpy.theChosenOne);
		animator.SetBool("ZoomIn", false);
	}
}}
