/*
 * Changes this object's local scale to a target over a number of seconds with a coroutine, then
 * fires an optional MethodTrigger. ScaleToOverSeconds stores the request in fields and restarts
 * the coroutine, so a newer call replaces both the running scale and its trigger.
 */
using UnityEngine;
using System.Collections;
using Sylevik.Core;

public class ScaleTo : MonoBehaviour 
{
    Vector3 targetScale;
    float seconds;
    bool localSpace;
    MethodTrigger finishedTrigger;

    IEnumerator ScaleToOverSecondsCoroutine() 
    {
        // A duration of zero or less sets the scale at once.
        if(seconds <= 0) 
        {
            transform.localScale = targetScale;
            if(finishedTrigger != null) finishedTrigger.Fire();
            yield break;
        }

        float t = 0;

        // Scaling always works on localScale, and the start is read once, when the coroutine
        // begins.
        Vector3 startScale = transform.localScale;

        while(t < seconds) 
        {
            // pct is read before t advances: seconds 0.5 with 0.1 s frames gives 0, 0.2, 0.4, 0.6
            // and 0.8, and the exact target is set after the loop.
            var pct = t / seconds;
            t += Time.deltaTime;

            transform.localScale = Vector3.Lerp(startScale, targetScale, pct);
            yield return null;
        }
        
        transform.localScale = targetScale;

        if(finishedTrigger != null) 
        {
            finishedTrigger.Fire();
        }
    }

    public void ScaleToOverSeconds(Vector3 targetScale, float seconds) 
    {
        ScaleToOverSeconds(targetScale, seconds, null);
    }

    public void ScaleToOverSeconds(Vector3 targetScale, float seconds, MethodTrigger finishedTrigger) 
    {
        // Stopping by name matches the name-based start below.
        StopCoroutine("ScaleToOverSecondsCoroutine");
        
        this.seconds = seconds;
        this.targetScale = targetScale;
        this.finishedTrigger = finishedTrigger;

        StartCoroutine("ScaleToOverSecondsCoroutine");
    }
}
