/*
 * Relays the static game reset to a UnityEvent set in the inspector, listening only while enabled.
 */
using UnityEngine;
using UnityEngine.Events;

namespace HideSeek
{
    public class ResetTrigger : MonoBehaviour
    {
        public UnityEvent onReset;

        void OnEnable()
        {
            ResetGameActions.onReset += OnReset;
        }

        void OnDisable()
        {
            ResetGameActions.onReset -= OnReset;
        }

        void OnReset()
        {
            onReset.Invoke();
        }
    }
}
