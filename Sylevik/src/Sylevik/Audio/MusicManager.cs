/*
 * Static shortcuts to the "Music" AudioManager, which is created with the Music type on first use.
 * The one-argument Play overloads fade with the manager's defaultFadeTime, and the others take the
 * fade time from the caller.
 */
using UnityEngine;

namespace Sylevik.Audio
{
	public static class MusicManager 
	{
		private static AudioManager mgr
		{
			get { return AudioManager.Get("Music", true, AudioManager.Type.Music); }
		}
		
		public static void Play(string name) { mgr.Play(name); }
		public static void Play(NamedAudioClip namedClip) { mgr.Play(namedClip); }
		public static void Play(AudioClip clip) { mgr.Play(clip); }
	
		public static void Play(string name, float fadeTime) { mgr.PlayMusic(name, fadeTime); }
		public static void Play(NamedAudioClip namedClip, float fadeTime) { mgr.PlayMusic(namedClip, fadeTime); }
		public static void Play(AudioClip clip, float fadeTime) { mgr.PlayMusic(clip, fadeTime); }
	}
}
