/*
 * Run plays audioClip on the Music group, or on groupName when customGroup is set, passing
 * fadeTime, matchTime and volume to AudioManager.PlayMusic.
 */
using UnityEngine;

namespace Sylevik.Audio.Actions
{
	public class PlayMusic : MonoBehaviour
	{
		public AudioClip audioClip;
		public bool customGroup;
		public bool matchTime;
		public float fadeTime = 0.25f;
		public float volume = 1f;
		public string groupName = "Music";

		public AudioManager manager
		{
			get { return (customGroup) ? AudioManager.Get(groupName, true, AudioManager.Type.Music) : AudioManager.Get("Music"); }
		}
		
		public void Run()
		{
			manager.PlayMusic(audioClip, fadeTime, matchTime, volume);
		}
	}
}
