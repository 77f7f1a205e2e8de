/*
 * Plays sound for a character's current animation state. Setting state, directly or through Play,
 * stops running coroutines and starts one for the matching LumpyAudioState entry. Each entry waits
 * a random initial delay, then either plays one clip once or loops clips with a random gap until
 * the state changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sylevik.Audio;
using Sylevik.Core;
using Sylevik.Math;

namespace HideSeek
{
    public class LumpyAudioStatePlayer : MonoBehaviour
    {
        string _state;
        public string state
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                UpdateState();
            }
        }

        public AudioSource audioSource;
        public LumpyAudioStates states;

        /// <summary>
        /// Setting the same state again restarts its coroutine, including the initial delay.
        /// </summary>
        public void Play(string state)
        {
            this.state = state;
        }

        public void UpdateState()
        {
            // Stops the previous state's repeat loop, also when no entry matches the new state.
            StopAllCoroutines();
            // If several entries share the name, only the last one keeps running.
            for (int i = 0; i < states.states.Length; i++)
            {
                if (states.states[i].state.Equals(state))
                {
                    // Stops an earlier matching entry before this one starts.
                    StopAllCoroutines();
                    StartCoroutine(PlayState(states.states[i]));
                }
            }

        }

        IEnumerator PlayState(LumpyAudioState audioState)
        {
            // The delay is drawn once each time the state starts.
            yield return new WaitForSeconds(audioState.initialDelay.Randomize());

            if (audioState.type == LumpyAudioState.Type.OneShot)
            {
                var clip = audioState.GetClip();

                // PlayOneShot lets the clip overlap whatever the source is already playing.
                audioSource.PlayOneShot(clip, audioState.volume);
            }
            else if (audioState.type == LumpyAudioState.Type.Repeat)
            {
                while (true)
                {
                    var clip = audioState.GetClip();

                    // A null clip ends the repeat loop.
                    if (clip == null)
                    {
                        yield break;
                    }

                    audioSource.clip = clip;
                    audioSource.volume = audioState.volume;

                    audioSource.Play();

                    // Waits the whole clip length plus a random gap; a 2 second clip with a 1
                    // second gap replays after 3 seconds.
                    yield return new WaitForSeconds(audioState.repeatInterval.Randomize() + clip.length);
                }

            }
        }
    }
}
