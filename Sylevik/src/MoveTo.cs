/*
 * Moves this object to a fixed destination over a number of seconds with a coroutine, then fires
 * an optional MethodTrigger. MoveToOverSeconds stores the request in fields and restarts the
 * coroutine, so a newer call replaces both the move and its trigger.
 */
using UnityEngine;
using System.Collections;
using Sylevik.Core;

public class MoveTo : MonoBehaviour 
{
	Vector3 destination;
	float seconds;
	bool localSpace;
	MethodTrigger finishedTrigger;
	
	IEnumerator MoveToOverSecondsCoroutine() 
	{
		// A duration of zero or less jumps straight to the destination and returns early.
		if(seconds <= 0) 
		{
			if(localSpace) 
			{
				transform.localPosition = destination;
			}
			else 
			{
				transform.position = destination;
			}

			if(finishedTrigger != null) finishedTrigger.Fire();
			yield break;
		}

		float t = 0;

		// The start is read once, and each frame overwrites the position with a blend from it to
		// destination, so changes made to the position by anything else are lost.
		Vector3 startPosition = localSpace?transform.localPosition:transform.position;

		while(t < seconds) 
		{
			// pct lags t by one frame, so the loop never reaches 1 and the exact destination is
			// set after it.
			var pct = t / seconds;
			t += Time.deltaTime;

			if(localSpace) 
			{
				transform.localPosition = Vector3.Lerp(startPosition, destination, pct);
			}
			else 
			{
				transform.position = Vector3.Lerp(startPosition, destination, pct);
			}
			yield return null;
		}
		
		if(localSpace) 
		{
			transform.localPosition = destination;
		}
		else 
		{
			transform.position = destination;
		}

		if(finishedTrigger != null) 
		{
			finishedTrigger.Fire();
		}
	}

    public void MoveToOverSeconds(Vector3 destination, float seconds, bool localSpace) 
    {
        this.MoveToOverSeconds(destination, seconds, localSpace, null);
    }

	public void MoveToOverSeconds(Vector3 destination, float seconds, bool localSpace, MethodTrigger finishedTrigger) 
	{
		// A stopped move never reaches its Fire call, so its trigger is dropped when it is
		// replaced here.
		StopCoroutine("MoveToOverSecondsCoroutine");
		
		this.localSpace = localSpace;
		this.seconds = seconds;
		this.destination = destination;
		this.finishedTrigger = finishedTrigger;

		StartCoroutine("MoveToOverSecondsCoroutine");
	}
}
