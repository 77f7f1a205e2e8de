/*
 * Plays a music clip chosen by the length of the conga line, restarting it whenever a character is
 * chosen or found. A reset stops playback.
 */
using UnityEngine;

namespace HideSeek
{
    public class LumpyMusicController : MonoBehaviour
    {
        public AudioClip[] clips;
        AudioSource audioSource;

        public float fadeoutDuration = 20f;

        void OnEnable()
        {
            audioSource = GetComponent<AudioSource>();

            Lumpy.onLumpyChosen += OnCongaLineChange;
            Lumpy.onLumpyFound += OnCongaLineChange;

            ResetGameActions.onReset += OnGameReset;
        }

        void OnDisable()
        {
            Lumpy.onLumpyChosen -= OnCongaLineChange;
            Lumpy.onLumpyFound -= OnCongaLineChange;

            ResetGameActions.onReset -= OnGameReset;
        }

        void OnCongaLineChange(Lumpy lumpy)
        {
            Play();
        }

        void OnGameReset()
        {
            audioSource.Stop();
            audioSource.loop = false;
        }

        public void Play()
        {
            // The line length is the clip index, so clips needs one more entry than the longest
            // line; a line of 3 plays clips[3].
            var clipIndex = Lumpy.congaLine.Count;

            audioSource.clip = clips[clipIndex];
            audioSource.Play();

            // Loops once every character but one is in the line; with 5 characters, that starts at
            // a line of 4.
            if (Lumpy.congaLine.Count >= Lumpy.all.Count - 1)
            {
                audioSource.loop = true;
            }
        }
    }
}
