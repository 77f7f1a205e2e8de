/*
 * Each frame, draws iterations short debug rays at points taken from pointGenerator. Each ray
 * points away from the generator's position, so the sampled spread shows in the Scene view.
 */
using UnityEngine;
using System;

namespace Sylevik.Math {
public class DebugPointGenerator : MonoBehaviour {

	public PointGenerator pointGenerator;
	public Color color = Color.white;
	public float duration = 0.15f;
	public float lineSize = 0.01f;
	public int iterations = 500;

	void Update () {
		for (int i = 0; i < iterations; ++i) {
			Vector3 point = pointGenerator.GetPoint();
			// A point exactly at the generator's position gives a zero direction and so a
			// zero-length ray.
			Debug.DrawRay(point, (point - pointGenerator.transform.position).normalized * lineSize, color, duration);
		}
	}
}

}
