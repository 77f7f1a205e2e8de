/*
 * Plays footstep sounds at a randomized volume, dropping steps that come closer together than
 * minTimeBetweenSteps.
 */
using UnityEngine;
using Sylevik.Audio;
using Sylevik.Math;

namespace HideSeek
{
    public class LumpyFootstepController : MonoBehaviour
    {
        public AudioSource audioSource;
        public AudioClip footstepClip;

        public float minTimeBetweenSteps = .15f;
        public RandomFloat volumeMultiplier;

        /// <summary>
        /// Pitch reads and writes the AudioSource directly, so it affects every sound played on
        /// that source.
        /// </summary>
        public float pitch {
            get
            {
                return audioSource.pitch;
            }
            set
            {
                audioSource.pitch = value;
            }
        }

        float lastPlayTime;

        public void Footstep(float volume)
        {
            // With 0.15, a step 0.1 seconds after the last one is dropped and does not move
            // lastPlayTime.
            if (Time.time - lastPlayTime < minTimeBetweenSteps)
            {
                return;
            }

            lastPlayTime = Time.time;

            audioSource.PlayOneShot(footstepClip, volume * volumeMultiplier.Randomize());
        }
    }
}
