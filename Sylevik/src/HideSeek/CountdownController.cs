/*
 * Drives the countdown on Lumpy's fingers. When Lumpy closes its eyes, it waits closeDelay and
 * triggers the close animation, then plays the count clips one second apart after countDelay. It
 * triggers the open animation openEarlyTime before the count duration ends. A reset or disabling
 * the component stops every pending coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sylevik.Core;
using UnityEngine.Events;

namespace HideSeek {
//=============================================================
/**
 * @brief Activates the countdown animation (numbers on Lumpy's fingers)
 */
public class CountdownController : MonoBehaviour {
	//======================================
	/// @cond HIDDEN
	public float closeDelay = 1.0f;
	public float countDelay = 0.5f;
	public float openEarlyTime = 1.0f;
	/// @endcond

	public List<AudioClip> countAudio;
	public UnityEvent onCountBegin;

	//======================================
	/// @cond HIDDEN
	private Animator animator;
	private AudioSource audioSource;
	/// @endcond

	//======================================
	void Awake(){
		animator = GetComponent<Animator>();
		audioSource = GetComponent<AudioSource>();
	}

	void OnEnable(){
		Lumpy.onLumpyClosedEyes += OnLumpyClosedEyes;
		ResetGameActions.onReset += OnGameReset;
	}

	void OnDisable(){
		Lumpy.onLumpyClosedEyes -= OnLumpyClosedEyes;
		ResetGameActions.onReset -= OnGameReset;
		StopAllCoroutines();
	}

	void OnGameReset(){
		StopAllCoroutines();
		// The Reset trigger is only set when the animator is outside Open Idle, which serves as
		// the rest state.
		if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Open Idle")){
			animator.SetTrigger("Reset");
		}
	}
	
	//======================================
	void OnLumpyClosedEyes(Lumpy chosenLumpy, float countDuration){
		StartCoroutine(CloseEyesWithDelay(closeDelay, countDuration));
	}
	
	IEnumerator CloseEyesWithDelay(float delay, float countDuration){
		Debug.Log("Closing eyes in " + delay);
		yield return new WaitForSeconds(delay);
		animator.SetTrigger("CloseEyes");
		
		StartCoroutine(AVCount(countDelay));
		
		// The delay is measured from the eyes-closed event. With countDuration 10, closeDelay 1
		// and openEarlyTime 1, the eyes open 8 seconds after closing, which is 9 seconds after the
		// event and one second before the count ends.
		StartCoroutine(OpenEyesWithDelay(countDuration - delay - openEarlyTime));
	}
	
	IEnumerator OpenEyesWithDelay(float delay){
		Debug.Log("Opening eyes in " + delay);
		yield return new WaitForSeconds(delay);
		animator.SetTrigger("OpenEyes");
	}
	
	IEnumerator AVCount(float countDelay){
		yield return new WaitForSeconds(countDelay);
		for (int i = 0; i < countAudio.Count; i++)
		{
			if (i == 0) {
				onCountBegin.Invoke();
			}
			audioSource.PlayOneShot(countAudio[i]);
			yield return new WaitForSeconds(1f);
		}
	}
}}
