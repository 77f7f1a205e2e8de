/*
 * Moves this object by a fixed offset over a number of seconds, using a coroutine that reads the
 * fields MoveByOverSeconds sets. Starting a new move stops the running one.
 */
using UnityEngine;
using System.Collections;

public class MoveBy : MonoBehaviour 
{
	Vector3 displacement;
	float seconds;
	bool localSpace;

   	IEnumerator MoveByOverSecondsCoroutine() 
	{
		// A duration of zero or less applies the whole offset at once.
		if(seconds <= 0) 
        {
            if(localSpace) 
            {
                transform.localPosition += displacement;
            }
            else 
            {
                transform.position += displacement;
            }

			yield break;
		}

		float t = 0;

		Vector3 startPosition = localSpace?transform.localPosition:transform.position;
		// The end point is taken from where the object stands when the coroutine starts, so a move
		// restarted midway adds the full offset again from there.
		Vector3 endPosition = startPosition + displacement;

		while(t < seconds) 
		{
			// pct is taken before t advances, so the first frame stays at the start. With seconds
			// 1 and 0.25 s frames it gives 0, 0.25, 0.5 and 0.75, and then the end is set after
			// the loop.
			var pct = t / seconds;
			t += Time.deltaTime;

			if(localSpace) 
			{
				transform.localPosition = Vector3.Lerp(startPosition, endPosition, pct);
			}
			else 
			{
				transform.position = Vector3.Lerp(startPosition, endPosition, pct);
			}
			yield return null;
		}
		
		if(localSpace) 
		{
			transform.localPosition = endPosition;
		}
		else 
		{
			transform.position = endPosition;
		}
	}

	public void MoveByOverSeconds(Vector3 displacement, float seconds, bool localSpace) 
	{
		// Stopping by name only halts coroutines that were started by name, as the one below is.
		StopCoroutine("MoveByOverSecondsCoroutine");
		
		this.localSpace = localSpace;
		this.seconds = seconds;
		this.displacement = displacement;		

		StartCoroutine("MoveByOverSecondsCoroutine");
    }
}
