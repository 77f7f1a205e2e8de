/*
 * Shrinks or grows the object as its timer runs and spins it at a speed tied to the timer's rate;
 * with no timer it does nothing.
 */
#region using

using UnityEngine;
using Sylevik.Timing;

#endregion

public class TimerTransformController : MonoBehaviour
{
	public Timer timer;

	public float endScale = 0;
	public float startScale = 1;

	public float accel = 10;

	public float scale = 1;

	public float rotateRate = 5;
	public Vector3 rotateAxis = Vector3.up;

	void Update()
	{
		if (timer != null)
		{
			// The target scale runs from startScale to endScale over the timer; halfway from 1 to
			// 0 gives 0.5.
			var targetScale = Mathf.Lerp (startScale, endScale, timer.normalizedTime);

			// Eases toward the target instead of jumping: with accel 10 and a 0.02 s frame, scale
			// moves a fifth of the way, from 1 to 0.9.
			scale = Mathf.Lerp (scale, targetScale, accel * Time.deltaTime);

			transform.localScale = Vector3.one * scale;

			transform.Rotate (rotateAxis, rotateRate * timer.rate * Time.deltaTime);
		}
	}
}
