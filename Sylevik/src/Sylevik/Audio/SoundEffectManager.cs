/*
 * Static shortcuts to the "Sounds" AudioManager, which is created with the SoundEffects type on
 * first use and then used for every later call.
 */
using UnityEngine;

namespace Sylevik.Audio
{
	public static class SoundEffectManager 
	{
		private static AudioManager mgr
		{
			get { return AudioManager.Get("Sounds", true, AudioManager.Type.SoundEffects); }
		}
		public static void Play(string name) { mgr.Play(name); }
		public static void Play(NamedAudioClip namedClip) { mgr.Play(namedClip); }
		public static void Play(AudioClip clip) { mgr.Play(clip); }
		
		/// <summary>
		/// The volume given here is multiplied by the group volume, while Play(namedClip) uses the
		/// clip's own volume instead.
		/// </summary>
		public static void Play(string name, float volume) { mgr.PlayEffect(name, volume); }
		public static void Play(NamedAudioClip namedClip, float volume) { mgr.PlayEffect(namedClip, volume); }
		public static void Play(AudioClip clip, float volume) { mgr.PlayEffect(clip, volume); }

		public static void AddSoundBank(AudioClipBank bank)
		{ 
			mgr.AddSoundBank(bank);
		}
	}
}
