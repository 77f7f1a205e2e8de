using System;
using UnityEngine;
using Sylevik.Math;

namespace HideSeek
{
    /// <summary>
    /// The sound of one animator state: a clip played once, or clips repeated with random gaps,
    /// each after a random initial delay.
    /// </summary>
    [Serializable]
    public class LumpyAudioState
    {
        public enum Type
        {
            OneShot,
            Repeat
        }

        public string state;
        public Type type;
        public float volume = 1f;
        public RandomFloat initialDelay;
        public RandomFloat repeatInterval;
        public AudioClip[] clips;

        /// <summary>
        /// A random clip of this state's, or null when it has none.
        /// </summary>
        public AudioClip GetClip()
        {
            if (clips == null || clips.Length == 0)
            {
                return null;
            }
            return clips[UnityEngine.Random.Range(0, clips.Length)];
        }
    }
}
