/*
 * Asset of named clips that the narration and sound-effect players add to their manager or pick
 * from at random.
 */
using UnityEngine;

namespace Sylevik.Audio
{
	public class AudioClipBank : ScriptableObject
	{
		public NamedAudioClip[] clips;
	}
}
