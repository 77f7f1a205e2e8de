/*
 * Weights a box-shaped zone in the object's local space: 1 inside the inner box, 0 outside the
 * outer box, and a linear ramp between them. Contains and Distance use only the outer box.
 */
using UnityEngine;

[System.Serializable]
public class LocalCubemapBoxVolume : LocalCubemapVolume
{
   public Bounds outerBounds = new Bounds(Vector3.zero, new Vector3(1, 1, 1));
   public Bounds innerBounds = new Bounds(Vector3.zero, Vector3.zero);

   public override float GetRawWeight(Vector3 position)
   {
      Vector3 localPosition = transform.worldToLocalMatrix.MultiplyPoint(position);

      // The outer test runs first, so a point outside the outer box scores 0 even if it lies in an
      // inner box that pokes past it.
      if (!outerBounds.Contains(localPosition)) return 0;
      else if (innerBounds.Contains(localPosition)) return 1;

      Vector3 absPosition = new Vector3(
         Mathf.Abs(localPosition.x - outerBounds.center.x),
         Mathf.Abs(localPosition.y - outerBounds.center.y),
         Mathf.Abs(localPosition.z - outerBounds.center.z)
         );
      Vector3 distance = absPosition - outerBounds.extents;
      Vector3 distanceRange = innerBounds.extents - outerBounds.extents;
      // Per axis, this gives 0 on the outer face and 1 on the inner face, measured from the
      // box's centre. Example: outer extent 1, inner extent 0.5 and |x| 0.75 give -0.25 / -0.5 = 0.5.
      absPosition = new Vector3(
         distance.x / distanceRange.x,
         distance.y / distanceRange.y,
         distance.z / distanceRange.z
         );
      // The smallest axis wins, so the point nearest an outer face sets the weight.
      return Mathf.Min(Mathf.Min(absPosition.x, absPosition.y), absPosition.z);
   }

   public override bool Contains(Vector3 position)
   {
      Vector3 localPosition = transform.worldToLocalMatrix.MultiplyPoint(position);
      return outerBounds.Contains(localPosition);
   }

   public override float Distance(Vector3 position)
   {
      Vector3 localPosition = transform.worldToLocalMatrix.MultiplyPoint(position);
      return Mathf.Sqrt(outerBounds.SqrDistance(localPosition));
   }

   void OnDrawGizmos()
   {
      Gizmos.matrix = transform.localToWorldMatrix;
      Gizmos.color = Color.yellow;
      Gizmos.DrawWireCube(outerBounds.center, outerBounds.size);
      Gizmos.DrawWireCube(innerBounds.center, innerBounds.size);
   }
}
