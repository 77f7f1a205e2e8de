/*
 * Fires onEvent repeatedly from Start, waiting a fresh random interval before each call.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Sylevik.Math;

namespace HideSeek
{
    public class RandomIntervalTimer : MonoBehaviour
    {
        public RandomFloat interval;
        public UnityEvent onEvent;

        void Start()
        {
            Play();
        }

        public void Play()
        {
            // Cancelling first means calling Play again restarts the wait instead of adding a
            // second chain.
            CancelInvoke("InvokeEvent");

            Invoke("InvokeEvent", interval.Randomize());
        }

        public void Stop()
        {
            CancelInvoke("InvokeEvent");
        }

        void InvokeEvent() 
        {
            onEvent.Invoke();

            // Each firing schedules the next one with a newly drawn delay.
            Invoke("InvokeEvent", interval.Randomize());
        }
    }
}
