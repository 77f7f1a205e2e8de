/*
 * Moves this object to a point from the assigned generator when Randomize is called; without a
 * generator it stays put.
 */
using UnityEngine;
using Sylevik.Math;

namespace HideSeek
{
    public class RandomizePosition : MonoBehaviour
    {
        public PointGenerator pointGenerator;

        public void Randomize()
        {
            if (pointGenerator != null)
            {
                transform.position = pointGenerator.GetPoint();
            }
        }
    }
}
