/*
 * Registers each navigation point in a static list from Awake until it is destroyed. Each point
 * exposes its group, hide difficulty and position for random destination picking.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HideSeek
{
	public class NavPoint : MonoBehaviour 
	{
        /// <summary>
        /// Shared by all instances; entries are removed in OnDestroy, not on disable.
        /// </summary>
        public static List<NavPoint> all = new List<NavPoint>();

        public string groupName;
        public float hideDifficulty;

        public Vector3 position
        {
            get
            {
                return transform.position;
            }
        }

        void Awake()
        {
            all.Add(this);
        }

        void OnDestroy()
        {
            all.Remove(this);
        }

        /// <summary>
        /// Draws a 40 unit upward ray and a sphere in local space, shown only in the editor.
        /// </summary>
        void OnDrawGizmos()
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.cyan;
            Gizmos.DrawRay(Vector3.zero, Vector3.up * 40);
            Gizmos.DrawSphere(Vector3.up * 40, 1f);
        }
    }
}
