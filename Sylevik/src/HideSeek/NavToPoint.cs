/*
 * Forwards destinations to a NavMeshAgent and announces each new destination through
 * onDestinationChange. Calls do nothing while no agent is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HideSeek
{
	public class NavToPoint : MonoBehaviour 
	{
        public NavMeshAgent agent;

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event System.Action<Vector3> onDestinationChange = (a) => {};

        public virtual void SetDestination(BaseEventData e)
        {
            // The event must be a pointer event; the destination is where the press raycast hit.
            var pointerEvent = e as PointerEventData;

            SetDestination(pointerEvent.pointerPressRaycast.worldPosition);
        }

        public virtual void SetDestination(Vector3 position)
        {
            if (agent != null)
            {
                agent.SetDestination(position);

                onDestinationChange(position);
            }
        }

        public virtual void Move(Vector3 position)
        {
            if (agent != null)
            {
                // Move shifts the agent by an offset; listeners receive the point it moved to.
                agent.Move(position);

                onDestinationChange(agent.transform.position);
            }
        }
    }
}
