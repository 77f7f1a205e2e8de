/*
 * Weights a sphere centred on the transform's world position: 1 within innerRadius, 0 beyond
 * outerRadius, and a linear fall between. The radii are world units and ignore scale.
 */
using UnityEngine;

[System.Serializable]
public class LocalCubemapSphereVolume : LocalCubemapVolume
{
   public float innerRadius = 0;
   public float outerRadius = 1;

   public override float GetRawWeight(Vector3 position)
   {
      float distance = Vector3.Distance(position, transform.position);
      if (distance > outerRadius) return 0;
      else if (distance <= innerRadius) return 1;
      else return 1 - Mathf.Clamp01((distance - innerRadius) / (outerRadius - innerRadius));
   }

   public override bool Contains(Vector3 position)
   {
      return Vector3.Distance(position, transform.position) <= outerRadius;
   }

   public override float Distance(Vector3 position)
   {
      // This is the distance to the centre, not to the outer surface.
      return Vector3.Distance(position, transform.position);
   }

   void OnDrawGizmos()
   {
      Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
      Gizmos.color = Color.yellow;
      Gizmos.DrawWireSphere(Vector3.zero, outerRadius);
      Gizmos.DrawWireSphere(Vector3.zero, innerRadius);
   }
}
