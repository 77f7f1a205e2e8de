/*
 * Turns this object to a target rotation over a number of seconds, using a coroutine driven by the
 * fields RotateToAngleOverSeconds sets. A new call stops the running turn first.
 */
using UnityEngine;
using System.Collections;

public class RotateTo : MonoBehaviour 
{
	Quaternion targetRotation;
	float seconds;
	bool localSpace;

	IEnumerator RotateToAngleOverSecondsCoroutine() 
    {
		if(seconds <= 0) 
        {
			if(localSpace) 
			{
				transform.localRotation = targetRotation;
			}
			else 
			{
				transform.rotation = targetRotation;
			}

			yield break;
		}

		float t = 0;

		// Slerp takes the shortest arc between start and target, so a target of (0, 360, 0) from
		// (0, 0, 0) produces no turn.
		Quaternion startRotation = localSpace?transform.localRotation:transform.rotation;

		while(t < seconds) 
		{
			// pct is read before t advances, so the loop stays below 1 and the exact target is set
			// after it.
			var pct = t / seconds;
			t += Time.deltaTime;

			if(localSpace) 
			{
				transform.localRotation = Quaternion.Slerp(startRotation, targetRotation, pct);
			}
			else 
			{
				transform.rotation = Quaternion.Slerp(startRotation, targetRotation, pct);
			}
			yield return null;
		}
		
		if(localSpace) 
		{
			transform.localRotation = targetRotation;
		}
		else 
		{
			transform.rotation = targetRotation;
		}
	}

	public void RotateToAngleOverSeconds(Vector3 targetAngle, float seconds, bool localSpace) 
	{
		StopCoroutine("RotateToAngleOverSecondsCoroutine");
		
		this.localSpace = localSpace;
		this.seconds = seconds;
		// The Euler angles are converted once here, so the coroutine only deals with the resulting
		// quaternion.
		this.targetRotation = Quaternion.Euler(targetAngle);

		StartCoroutine("RotateToAngleOverSecondsCoroutine");
	}
}
