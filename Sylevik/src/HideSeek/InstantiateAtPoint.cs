/*
 * Spawns a copy of prefab at a world position, either given directly or taken from where a pointer
 * event's press raycast hit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HideSeek
{
    public class InstantiateAtPoint : MonoBehaviour
    {
        public GameObject prefab;
        public void Instantiate( BaseEventData e ) {
            var pointerEvent = e as PointerEventData;
            Instantiate( pointerEvent.pointerPressRaycast.worldPosition );
        }

        public void Instantiate( Vector3 position ) {
            var target = (GameObject)Instantiate( prefab );
            target.transform.position = position;
        }
    }
}
