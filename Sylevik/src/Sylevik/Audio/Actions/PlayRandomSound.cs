/*
 * Plays one randomly chosen clip as a one-shot on this object's AudioSource, by default each time
 * the object is enabled.
 */
using UnityEngine;

namespace Sylevik.Audio.Actions
{
	public class PlayRandomSound : MonoBehaviour
	{
		public AudioClip[] clips;
		public bool playOnEnable = true;
		AudioSource audioSource;

		void OnEnable()
		{
			audioSource = GetComponent<AudioSource>();
			
			if (playOnEnable)
			{
				Play();
			}
		}
		
		public void Play()
		{
			// Guards the empty case, where Random.Range(0, 0) would give index 0 of an empty
			// array.
			if (clips.Length == 0)
			{
				return;
			}
			
			AudioClip clip = clips[Random.Range(0, clips.Length)];
			
			// Null entries are skipped without playing anything.
			if (clip != null) audioSource.PlayOneShot(clip);
		}
	}
}
