/*
 * Moves a menu cursor with single-finger touch drags: each frame a target point follows the scaled
 * drag delta, and the cursor eases toward it with SmoothDamp. Every position write clamps to the
 * screen, shares the result with CursorStandaloneInputModule, refreshes the normalized position
 * and raises onChange, so listeners hear from it every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sylevik.Core.Extensions;
using Sylevik.UserInput;

namespace HideSeek {
    
    public class MenuCursorController : InputHandler {

		public event System.Action onChange = () => { };

        Vector2 _position;
        public Vector2 position {
            get {
                return _position;
            }
            set {
                _position = value.Clamp(Vector2.zero, new Vector2(Screen.width, Screen.height));
                CursorStandaloneInputModule.cursorPosition = _position;
                UpdateNormalizedPosition();
				onChange();
            }
        }

        Vector2 _normalizedPosition;
        public Vector2 normalizedPosition {
            get {
                return _normalizedPosition;
            }
            set {
                // Goes through position so the clamping, the module update and onChange apply here
                // too.
                position = new Vector2(value.x * Screen.width, value.y * Screen.height);
            }
        }

        public bool isPointerOverObject {
            get {
                return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
            }
        }

        Vector2 currentVelocity = Vector2.zero;
        Vector2 touchPos = new Vector2(Screen.width / 2f, Screen.height / 2f);

        void UpdateNormalizedPosition() {
            _normalizedPosition = new Vector2(Mathf.Clamp01(_position.x / Screen.width), Mathf.Clamp01(_position.y / Screen.height));
        }

        #region Monoevents
        void OnEnable() {
            position = CursorStandaloneInputModule.cursorPosition;
        }

        void Update() {
            HandleInput();
        }
        #endregion

        public override void HandleInput() {
            if (Input.touchCount == 1) {
                Touch touch = Input.touches[0];

                if (touch.deltaTime > 0) {
                    if (Mathf.Abs(touch.deltaPosition.x) > 0 || Mathf.Abs(touch.deltaPosition.y) > 0) {
                        if (touch.phase != TouchPhase.Ended) {
                            // Grows from about 0.3 for tiny moves: a 300.01 px delta gives 300 ×
                            // 0.7 / 600 + 0.3 = 0.65, and 600.01 px gives 1.0.
                            float scaleFactor = ((touch.deltaPosition.magnitude - 0.01f) * 0.7f / 600 + 0.3f);
                            // The target stays on the screen, as the cursor does.
                            touchPos = (touchPos + touch.deltaPosition * scaleFactor).Clamp(Vector2.zero, new Vector2(Screen.width, Screen.height));
                        }
                    }
                }
            }

            // currentVelocity carries SmoothDamp's velocity between frames; this runs even with no
            // touch, so the cursor keeps settling onto the target.
            position = Vector2.SmoothDamp(position, touchPos, ref currentVelocity, Time.deltaTime);
        }
    }
}
