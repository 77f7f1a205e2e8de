/*
 * Casts a ray from the main camera through a screen point against one collider, and reports the
 * world point it hits.
 */
using UnityEngine;
using Sylevik.Core.Events;

namespace HideSeek
{
	public class RaycastScreenPoint : MonoBehaviour 
	{
        public Collider targetCollider;

        public Vector3Event onWorldPointHit;

        public void Raycast(Vector2 screenPoint)
        {
            var ray = Camera.main.ScreenPointToRay(screenPoint);
            RaycastHit hit;

            // The collider is enabled only for the cast and is left disabled afterwards, whatever
            // its earlier state.
            targetCollider.enabled = true;

            if (targetCollider.Raycast(ray, out hit, Mathf.Infinity))
            {
                onWorldPointHit.Invoke(hit.point);
            }

            targetCollider.enabled = false;
        }
	}
}
