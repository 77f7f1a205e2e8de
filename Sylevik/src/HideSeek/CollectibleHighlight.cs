/*
 * Spawns a prefab one unit above the collider center of each collected item, and listens to the
 * static collection event only while enabled.
 */
using Sylevik.Core;
using Sylevik.Core.Extensions;
using UnityEngine;

namespace HideSeek
{
    public class CollectibleHighlight : MonoBehaviour
    {
        public Sylevik.Core.Actions.InstantiatePrefab instantiatePrefab;

        void OnEnable()
        {
            HideSeekCollectible.onItemCollectedPosition += OnItemCollected;
        }

        void OnDisable()
        {
            HideSeekCollectible.onItemCollectedPosition -= OnItemCollected;
        }

        void OnItemCollected(Transform collectible)
        {
            var obj = instantiatePrefab.Run();

            var collider = collectible.GetComponent<Collider>();

            // The bounds center is used rather than the pivot, so the collectible must carry a
            // Collider.
            Vector3 pos = collider.bounds.center;
            pos = pos.WithY(pos.y + 1);
            obj.transform.position = pos;
        }

    }
}
