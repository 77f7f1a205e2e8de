/*
 * Moves this object each frame to the average position of all Lumpy characters.
 */
using UnityEngine;
using Sylevik.Audio;
using Sylevik.Core;
using Sylevik.Math;

namespace HideSeek
{
    public class LumpyMidPoint : MonoBehaviour
    {
        Vector3 mid;

        void Update()
        {
            mid = Vector3.zero;

            for (int i = 0; i < Lumpy.all.Count; i++)
            {
                mid += Lumpy.all[i].transform.position;
            }

            // Characters at x 0 and x 10 put this object at x 5.
            mid /= (float)Lumpy.all.Count;

            transform.position = mid;
        }
    }
}
