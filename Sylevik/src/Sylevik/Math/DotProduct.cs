/*
 * Reports the dot product of a direction in this object's space with a direction in
 * otherTransform's space. Both are turned into world directions and normalized, so the value runs
 * from -1 when opposite to 1 when aligned. Gizmos draw both directions in red, plus this direction
 * in white scaled by that value.
 */
using UnityEngine;
using System;
using Sylevik.Core.Extensions;

namespace Sylevik.Math {
public class DotProduct : MonoBehaviour {
	public Transform otherTransform;
	public Vector3 thisVector = Vector3.forward;
	public Vector3 otherVector = Vector3.forward;

	public float val {
		get {
			return GetValue();
		}
	}

	public float GetValue() {
		// TransformDirection applies rotation only: two forward vectors on objects facing the same
		// way give 1, and at right angles give 0.
		Vector3 tDir = transform.TransformDirection(thisVector).normalized;
		Vector3 oDir = otherTransform.TransformDirection(otherVector).normalized;
		return Vector3.Dot(oDir, tDir);
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.red.WithAlpha(0.75f);

		// Setting the matrix lets each ray be drawn in its own object's local space; it is
		// switched back before the scaled white ray.
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawRay(Vector3.zero, thisVector.normalized);

		if (otherTransform != null) {
			Gizmos.matrix = otherTransform.localToWorldMatrix;
			Gizmos.DrawRay(Vector3.zero, otherVector.normalized);

			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = Color.white;

			Gizmos.DrawRay(Vector3.zero, thisVector.normalized * val);
		}
	}
}

}
