/*
 * Builds a dot-style loading effect by appending character to a Text one step at a time. Run
 * restarts the effect, so calling it again clears the text and begins over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

namespace HideSeek {
    /// <summary>
    /// component that operates on a text field that is dot-loading man i.e. .............
    /// </summary>
    public class LoadingText : MonoBehaviour {
        public string character = ".";
        public int length = 3;
        public float interval = 0.15f;

        Text text;

        void OnEnable() {
            text = GetComponent<Text>();
            text.text = string.Empty;
        }

        #region public API
        /// <summary>
        /// behavior: appends characters, makes a loading effect
        /// </summary>
        public void Run() {
            // text is only set in OnEnable, so calling Run on an object that has never been
            // enabled only logs the warning.
            if ( text != null ) {
                StopAllCoroutines();
                StartCoroutine( RunCoroutine() );
            } else {
                Debug.LogWarning( "No Text component found", this );
            }
        }
        #endregion

        IEnumerator RunCoroutine() {
            int i = 0;
            text.text = string.Empty;
            // With the defaults, the text reads ".", "..", "..." at 0, 0.15 and 0.30 s, and the
            // coroutine ends after one more interval.
            while ( i < length ) {
                text.text += character;
                i += 1;
                yield return new WaitForSeconds( interval );
            }
        }
    }
}
