/*
 * Component holding a character's list of named audio states, which LumpyAudioStatePlayer reads.
 */
using UnityEngine;
using Sylevik.Audio;
using Sylevik.Math;

namespace HideSeek
{
    public class LumpyAudioStates : MonoBehaviour
    {
        public LumpyAudioState[] states;
    }
}
