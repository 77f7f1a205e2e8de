/*
 * Run sets enabled to the enable flag on each listed AudioSource.
 */
using UnityEngine;

namespace Sylevik.Audio.Actions
{
	public class SetAudioSourcesEnabled : MonoBehaviour
	{
		public bool enable;
		public AudioSource[] audioSources;
		
		private void Run()
		{
			foreach (AudioSource source in audioSources)
			{
				source.enabled = enable;
			}
		}
	}
}
