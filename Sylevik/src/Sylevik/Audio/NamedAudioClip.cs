/*
 * Pairs a lookup name with a clip and a per-clip volume; the volume defaults to 1 and the
 * constructor leaves it unchanged.
 */
using UnityEngine;

namespace Sylevik.Audio
{
	[System.Serializable]
	public class NamedAudioClip
	{
		public string name;
		public AudioClip clip;
		public float volume = 1f;
		
		public NamedAudioClip(string name, AudioClip clip)
		{
			this.name = name;
			this.clip = clip;
		}
	}
}
