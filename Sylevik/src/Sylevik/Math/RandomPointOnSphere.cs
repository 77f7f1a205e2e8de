/*
 * Returns a random point on a sphere of radius around this object, or within a cap around its
 * local up axis, with optional jitter of the distance, converted to world space through the
 * object's transform.
 */
using UnityEngine;

namespace Sylevik.Math
{
	public class RandomPointOnSphere : PointGenerator
	{
		public float randomScale;
		public float radius = 1;
		public bool fullSphere = true;
		public float sweepAngleX = 45f;
		public float sweepAngleZ = 45f;

		public override Vector3 GetPoint()
		{
			Vector3 point = Vector3.up;
			if(fullSphere)
			{
				point = Random.onUnitSphere;
			}
			else
			{
				// Each angle lies within half the sweep either way, so a sweepAngleX of 45 tilts
				// up to 22.5 degrees around the x axis.
				float angleX = (Random.value - 0.5f) * sweepAngleX;
				float angleZ = (Random.value - 0.5f) * sweepAngleZ;

				Quaternion rotX = Quaternion.AngleAxis(angleX, Vector3.right);
				Quaternion rotZ = Quaternion.AngleAxis(angleZ, Vector3.forward);

				point = rotX * rotZ * Vector3.up;


			}

			if (randomScale > 0)
			{
				// Scales the distance by a factor in 1 ± randomScale/2, so randomScale 0.4 gives
				// 0.8 to 1.2 of radius.
				point *= 1f + (Random.value - 0.5f) * randomScale;
			}

			point = transform.TransformPoint(point * radius);

			return point;
		}
	}
}
