/*
 * Plays sound effects by name, or at random from a bank, through an AudioManager group, Sounds by
 * default, and adds the bank to that group in Start. Each play goes through the AudioSource on
 * this object when there is one, and through the manager's own playback otherwise; customVolume
 * decides whether the volume field is passed. Subclasses can override Run, as the random-pitch
 * version does.
 */
using UnityEngine;

namespace Sylevik.Audio.Actions
{
	public class PlaySoundEffect : MonoBehaviour
	{		
		public string soundEffect;
		public AudioClipBank bank;
		public bool customVolume;
		public bool customGroup;
		public float volume = 1f;
		public string groupName = "Sounds";
		private AudioSource _audioSource;

		public AudioSource audioSource
		{
			get
			{
				// The component is looked up on first use and cached; with no AudioSource the
				// cache stays null, so the lookup repeats on each access.
				if (_audioSource == null) _audioSource = GetComponent<AudioSource>();
				return _audioSource;
			}
		}

		public AudioManager manager
		{
			// Only the custom path passes the extra flag and the SoundEffects type to Get; the
			// default looks up Sounds by name alone.
			get { return (customGroup) ? AudioManager.Get(groupName, true, AudioManager.Type.SoundEffects) : AudioManager.Get("Sounds"); }
		}
		
		protected virtual void Start()
		{
			if (bank != null)
			{
				manager.AddSoundBank(bank);
			}
		}
		
		[ContextMenu("Run")]
		public virtual void Run()
		{
			Play(soundEffect);
		}
		
		public void Play(string soundEffect)
		{
			if (customVolume)
			{
				if (audioSource != null)
				{
					// A pitch of 1 plays the clip at its normal pitch.
					manager.PlayEffectWithSource(audioSource, soundEffect, volume, 1f);
				}
				else
				{
					manager.PlayEffect(soundEffect, volume);
				}
			}
			else
			{
				if (audioSource != null)
				{
					manager.PlayEffectWithSource(audioSource, soundEffect);
				}
				else
				{
					manager.Play(soundEffect);
				}
			}
		}

		public void PlayRandom()
		{
			// The int overload excludes the upper bound, so any index from 0 to clips.Length - 1
			// can be picked.
			NamedAudioClip clip = bank.clips[ Random.Range(0,bank.clips.Length) ];
			if (customVolume)
			{
				if (audioSource != null)
				{
					manager.PlayEffectWithSource(audioSource, clip, volume, 1f);
				}
				else
				{
					manager.PlayEffect(clip, volume);
				}
			}
			else
			{
				if (audioSource != null)
				{
					manager.PlayEffectWithSource(audioSource, clip);
				}
				else
				{
					manager.PlayEffect(clip);
				}
			}
		}
		
		/// <summary>
		/// Ignores customVolume and always passes the given volume and pitch.
		/// </summary>
		public void Play(string soundEffect, float volume, float pitch)
		{
			if (audioSource != null)
			{
				manager.PlayEffectWithSource(audioSource, soundEffect, volume, pitch);
			}
			else
			{
				manager.PlayEffect(soundEffect, volume, pitch);
			}
		}
	}
}
