/*
 * Base for components that produce positions: GetPoints fills an array by calling GetPoint count
 * times, and the base GetPoint returns the origin.
 */
using UnityEngine;

namespace Sylevik.Math
{
	public abstract class PointGenerator : MonoBehaviour
	{
		public virtual Vector3 GetPoint()
		{
			return Vector3.zero;
		}

		public virtual Vector3[] GetPoints(int count)
		{
			Vector3[] points = new Vector3[count];
			for (int i = 0; i < count; i++)
				points[i] = GetPoint();
			return points;
		}
	}
}
