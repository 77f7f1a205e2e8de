/*
 * Plays narration lines by name, or at random from a clip bank, through an AudioManager group,
 * Narration by default. Start adds the bank to that group so later calls can play its lines by
 * name; customVolume chooses between PlayNarration with the volume field and the group's plain
 * Play.
 */
using UnityEngine;

namespace Sylevik.Audio.Actions
{
	public class PlayNarration : MonoBehaviour
	{		
		public string narrationLine;
		public AudioClipBank bank;
		public bool customVolume;
		public bool customGroup;
		public float volume = 1f;
		public string groupName = "Narration";

		public AudioManager manager
		{
			get { return customGroup ? AudioManager.Get(groupName, true, AudioManager.Type.Narration) : AudioManager.Get("Narration", true, AudioManager.Type.Narration); }
		}
		
		protected virtual void Start()
		{
			if (bank != null)
			{
				manager.AddSoundBank(bank);
			}
		}

		[ContextMenu("Run")]
		public void Run()
		{
			Play(narrationLine);
		}
		
		public void Play(string narrationLine)
		{
			if (customVolume)
			{				
				manager.PlayNarration(narrationLine,volume); 
			}
			else
			{
				manager.Play(narrationLine);
			}
		}

		public void PlayRandom()
		{
			// The int overload of Random.Range excludes its upper bound, so the index runs from 0
			// to clips.Length - 1.
			NamedAudioClip clip = bank.clips[ Random.Range(0,bank.clips.Length) ];
			if (customVolume)
			{				
				// Pitch stays at 1 here.
				manager.PlayNarration(clip,volume,1f); 
			}
			else
			{
				manager.PlayNarration(clip);
			}
		}
		
		public void Play(string narrationLine, float volume, float pitch)
		{
			manager.PlayNarration(narrationLine, volume, pitch); 
		}
	}
}
