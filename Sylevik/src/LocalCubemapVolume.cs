/*
 * Common base for reflection zones, where GetScaledWeight multiplies a shape's 0–1 raw weight by
 * that zone's weightScale.
 */
using UnityEngine;

[System.Serializable]
public abstract class LocalCubemapVolume : MonoBehaviour
{
   public abstract float GetRawWeight(Vector3 position);
   public abstract bool Contains(Vector3 position);
   public abstract float Distance(Vector3 position);
   public float weightScale = 1;

   public float GetScaledWeight(Vector3 position)
   {
      return weightScale * GetRawWeight(position);
   }
}
