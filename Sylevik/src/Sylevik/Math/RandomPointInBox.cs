/*
 * Picks a random world position inside a BoxCollider found on this object, or, with
 * includeChildren, on this object or any of its children.
 */
using UnityEngine;

namespace Sylevik.Math
{
	public class RandomPointInBox : PointGenerator
	{
		public bool includeChildren;

		public override Vector3 GetPoint()
		{
			BoxCollider col = RandomCollider();
			if(col != null)
			{
				// Subtracting 0.5 centres the sample on the box. With size (2, 4, 2), center (0,
				// 1, 0) and a draw of (1, 1, 1), the local point is (1, 3, 1) before
				// TransformPoint applies the collider's transform.
				Vector3 point = new Vector3(Random.value, Random.value, Random.value) - new Vector3(0.5f, 0.5f, 0.5f);
				point = Vector3.Scale(point, col.size) + col.center;
				point = col.transform.TransformPoint(point);
				return point;
			}
			return Vector3.zero;
		}

		public BoxCollider RandomCollider()
		{
			if(includeChildren)
			{
				BoxCollider[] cols = GetComponentsInChildren<BoxCollider>();
				if(cols.Length > 0)
				{
					return cols[Random.Range(0, cols.Length)];
				}
			}
			else
			{
				return GetComponent<BoxCollider>();
			}

			// Reached only when includeChildren is set and no BoxCollider is found; GetPoint then
			// returns Vector3.zero.
			return null;
		}
	}
}
