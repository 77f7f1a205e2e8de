/*
 * Turns a touch that begins away from GUI-layer colliders into a virtual joystick: a managed
 * began-touch handler claims it and follows its dispatcher, then broadcasts each move's offset
 * from the start and zero at the end.
 */
using UnityEngine;

namespace Sylevik.UserInput
{
	public class TouchJoystick : MonoBehaviour
	{
		public Camera cam;

		public delegate void OnJoystickInputChanged(Vector2 direction);
		public static event OnJoystickInputChanged onJoystickInputChanged = delegate {};

		bool touched;
		int layerMask;
		/// <summary>
		/// Priorities run highest first, so handlers at the default 0 get the touch before this
		/// one.
		/// </summary>
		int priority = -100;

		Vector2 startPos = Vector2.zero;

		void OnEnable(){
			TouchHandler.RegisterHandler(new TouchBeganHandler(HandleInput), priority);
		}

		void OnDisable(){
			TouchHandler.UnregisterHandler(new TouchBeganHandler(HandleInput));
		}

		protected virtual void Awake(){
			TouchHandler.Create();
		}

		protected virtual void Start ()
		{
			layerMask = 1 << LayerMask.NameToLayer ("GUI");

			if (cam == null){
				print ("cam == null, setting to main camera");
				cam = Camera.main;
			}
		}

		bool HandleInput(TouchData touch){
			Ray r = cam.ScreenPointToRay (touch.position);

			if (HitTest (r)) {
				touched = true;
				TouchHandler.SubscribeHandler (TouchEvent, touch);
				// The dispatcher fired this Began event before the managed handlers ran, so it is
				// forwarded here to record startPos.
				TouchEvent (touch);
				return true;
			}
			return false;
		}

		protected virtual void TouchEvent (TouchData touch)
		{
			if (touch.phase == TouchPhase.Began) {
				startPos = touch.position;
			} else if (touch.phase == TouchPhase.Moved) {
				onJoystickInputChanged (touch.position - startPos);
			} else if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended) {
				TouchHandler.UnsubscribeHandler (TouchEvent, touch.id);
				onJoystickInputChanged (Vector2.zero);
				touched = false;
			}
		}

		protected virtual bool HitTest(Ray ray){
			// True only if the ray meets no GUI collider within 5000 units and no touch is being
			// tracked.
			return !(Physics.Raycast(ray, 5000.0f, layerMask) || touched);
		}
	}
}
