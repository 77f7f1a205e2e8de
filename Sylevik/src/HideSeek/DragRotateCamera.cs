/*
 * Spins the rotator taken from HideAndSeekCamera about the vertical axis, driven by drags or
 * horizontal key input. Input becomes a speed that decays every frame, which gives the spin
 * inertia. Outside the search the view also eases back toward restRotation. AnimateTo overrides
 * input until a timed ClearAnimation call.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Sylevik.Core;

namespace HideSeek {
//=============================================================
/**
 * @brief Makes the camera pan from left to right with drag, with inertia.
 * @details Must have an event trigger on touch down and touch up that call ChangeAccel().
 */
public class DragRotateCamera : MonoBehaviour, IDragHandler {
	public float restRotation;
	public float animationRotation;
	
	public float sensitivity = 1.0f;
	public float keyInputSensitivity = 2f;
	public float restAccel = 5.0f;
	public float searchingAccel = 20.0f;
	public float decel = 10.0f;

	public float speed {get;set;}
	public Transform target {get;set;}

	public bool animating {get;protected set;}

	public float accel {
		get {
			return Lumpy.IsSearchActive()? searchingAccel : restAccel;
		}
	}

	public void OnDrag(PointerEventData e) {
		UpdateDragSpeed(e.delta);
	}

	public void UpdateDragSpeed(Vector2 delta) {
		// Normalizes the drag to screen width and divides by frame time, so speed is in degrees
		// per second. For example, a 10-pixel drag on a 1000-pixel-wide screen at sensitivity 1
		// gives 1 degree per frame, which is 60 per second at 60 fps.
		float scale = ((1.0f / (float)Screen.width) * sensitivity * 100.0f) / Time.deltaTime;
		speed = Mathf.Lerp(speed, delta.x * scale, accel * Time.deltaTime); 
	}

	void Start() {
		HideAndSeekCamera hideSeekCamera = Locator.Get<HideAndSeekCamera>();
		if (hideSeekCamera != null) {
			target = hideSeekCamera.rotator;
		} else {
			Debug.LogWarning("No HideAndSeekCamera found, DragRotateCamera will not function", this);
		}
	}
	
	void Update() {
		if (target != null) {
			if (animating) {
				target.rotation = Quaternion.Slerp(target.rotation, Quaternion.Euler(0f, animationRotation, 0f), decel * Time.deltaTime * 0.5f);
			} else {
				if (Input.GetAxisRaw("Horizontal") != 0) {
					// The key input is negated, so a positive horizontal axis spins the opposite
					// way to a rightward drag, and it goes through the same smoothing as touch.
					Vector2 delta = new Vector2 (Input.GetAxis ("Horizontal"), Input.GetAxis ("Vertical")) * -keyInputSensitivity;
					UpdateDragSpeed (delta);
				}	

				target.Rotate(Vector3.up, speed * Time.deltaTime);
				if (!Lumpy.IsSearchActive()) {
					target.rotation = Quaternion.Slerp (target.rotation, Quaternion.Euler (0f, restRotation, 0f), decel * Time.deltaTime * 0.5f);
				}
			}
		}

		// The decay runs even while animating or with no target, so drag speed keeps shrinking
		// until input resumes.
		speed = Mathf.Lerp(speed, 0.0f, decel * Time.deltaTime);
	}

	public void AnimateTo(float rotation, float duration) {
		animationRotation = rotation;
		animating = true;

		CancelInvoke("ClearAnimation");

		Invoke("ClearAnimation", duration);
	}

	public void ClearAnimation() {
		animating = false;
	}
}}
