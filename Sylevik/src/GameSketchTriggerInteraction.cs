/*
 * Raises a named interaction on the game sketch player after waiting for the end of the current
 * frame, so any node switch it causes happens after that frame renders.
 */
using UnityEngine;

public class GameSketchTriggerInteraction:MonoBehaviour
{
    public string interactionName;

    public void Run() { TriggerInteraction(interactionName); }

    public void TriggerInteraction(string interactionName)
    {
        StartCoroutine(_TriggerInteraction(interactionName));
    }

    System.Collections.IEnumerator _TriggerInteraction(string interactionName)
    {
        yield return new WaitForEndOfFrame();
        GameSketchPlayer.TriggerInteraction(interactionName);
    }
}
