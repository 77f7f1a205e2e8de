/*
 * Copies another raycaster's enabled flag onto this object's raycaster ten times a second while
 * enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HideSeek
{
    public class MatchRaycasterEnabled : MonoBehaviour
    {
        public BaseRaycaster targetRaycaster;

        BaseRaycaster thisRaycaster;

        void OnEnable()
        {
            thisRaycaster = GetComponent<BaseRaycaster>();

            // Polled rather than event-driven, so changes appear within 0.1 seconds.
            InvokeRepeating("UpdateState", 0f, .1f);
        }

        void OnDisable()
        {
            CancelInvoke("UpdateState");
        }

        void UpdateState()
        {
            thisRaycaster.enabled = targetRaycaster.enabled;
        }
    }
}
