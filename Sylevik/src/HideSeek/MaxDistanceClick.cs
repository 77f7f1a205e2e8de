/*
 * Turns pointer clicks into tap events only when the pointer moved less than maxDist between press
 * and release. It reports both the screen point and the world point hit on press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Sylevik.Core.Events;

namespace HideSeek
{
    public class MaxDistanceClick : MonoBehaviour, IPointerClickHandler
    {
        public float maxDist = 20f;
        public Vector2Event onTapScreen;
        public Vector3Event onTap;

        void OnEnable()
        {
            // This setting is global, so it turns off multi-touch for the whole app.
            Input.multiTouchEnabled = false;
        }

        public void OnPointerClick(PointerEventData e)
        {
            // With maxDist 20, a drag of 25 pixels does not count as a tap.
            if ((e.pressPosition - e.position).magnitude < maxDist) 
            {
                onTapScreen.Invoke(e.position);
                onTap.Invoke(e.pointerPressRaycast.worldPosition);
            }
        }
    }
}
