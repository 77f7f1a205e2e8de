/*
 * Lets scene objects follow one global game state: SetCurrentState stores it in a static field and
 * raises a static event, and each enabled trigger then invokes OnMatch or OnNotMatch depending on
 * whether that state is in its enableInStates list.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace HideSeek
{
    public class GameStateTrigger : MonoBehaviour
    {
        public static GameUIElement.State currentState;
        public List<GameUIElement.State> enableInStates;
        public UnityEvent OnMatch;
        public UnityEvent OnNotMatch;

        private static event System.Action<GameUIElement.State> onStateChange = (_) => {};

        public static void SetCurrentState(GameUIElement.State newState) {
            currentState = newState;
            onStateChange (newState);
        }

        #region Monoevents
        void OnEnable() {
            onStateChange += OnStateChange;
            // Evaluates at once so an object enabled after the last state change still matches the
            // current state.
            UpdateObjects ();
        }

        void OnDisable() {
            onStateChange -= OnStateChange;
        }
        #endregion
        
        void OnStateChange(GameUIElement.State state){
            UpdateObjects ();
        }

        public void UpdateObjects () {
            var match = enableInStates.Contains (currentState);
            
            if (match) {
                OnMatch.Invoke ();
            }
            else {
                OnNotMatch.Invoke ();
            }
        }
        
    }
}
