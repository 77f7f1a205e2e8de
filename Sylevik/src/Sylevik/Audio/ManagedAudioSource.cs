/*
 * Keeps the AudioSource on the same object at this component's own volume multiplied by its
 * group's volume, or at zero when the group is disabled. Awake reads the group's saved volume and
 * enabled prefs, and OnEnable then writes the result to the source. While enabled, it listens to
 * AudioManager's static events, so that SetVolume, SetEnabled or a manager's volume and enabled
 * setters re-apply the volume.
 */
using UnityEngine;

namespace Sylevik.Audio
{
	public class ManagedAudioSource : MonoBehaviour 
	{
		public string groupName;
		
		private AudioSource _audioSource;
		public AudioSource audioSource 
		{
			get 
			{
				if (_audioSource == null)
				{
					_audioSource = GetComponent<AudioSource>();
				}
				return _audioSource;
			}
		}
		
		[SerializeField]
		private float _volume = 1;

		public float volume 
		{
			get { return _volume; }
			set 
			{
				_volume = value;
				UpdateAudioVolume();
			}
		}
		
		private float _managerVolume = 1;
		
		private float managerVolume
		{
			get { return _managerVolume; }
			set 
			{
				_managerVolume = value;
				UpdateAudioVolume();
			}
		}
		
		private bool _managerEnabled = true;
		
		private bool managerEnabled 
		{
			get { return _managerEnabled; }
			set 
			{
				_managerEnabled = value;
				UpdateAudioVolume();
			}
		}
		
		public float actualVolume
		{
			// Example: group volume 0.5 and own volume 0.8 give 0.4, and a disabled group gives 0
			// whatever the volumes.
			get { return managerEnabled ? managerVolume * volume : 0; }
		}
		
		protected virtual void OnEnable()
		{
			AudioManager.onSetEnabled += ManagerEnabled;
			AudioManager.onSetVolume += ManagerVolumeSet;
			// Awake sets only the backing fields, so this call is what first writes the stored
			// group settings to the source.
			UpdateAudioVolume();
		}
		
		protected virtual void OnDisable()
		{
			AudioManager.onSetEnabled -= ManagerEnabled;
			AudioManager.onSetVolume -= ManagerVolumeSet;
		}
		
		protected virtual void Awake()
		{
			_managerVolume = AudioManager.GetVolume(groupName);
			_managerEnabled = AudioManager.GetEnabled(groupName);
		}
		
		public virtual void UpdateAudioVolume()
		{
			audioSource.volume = actualVolume;
		}
		
		private void ManagerEnabled(string groupName, bool enabled)
		{
			// The events are static and fire for every group, so values meant for another group
			// are ignored.
			if (groupName.Equals(this.groupName))
			{
				managerEnabled = enabled;
			}
		}
		
		private void ManagerVolumeSet(string groupName, float volume)
		{
			if (groupName.Equals(this.groupName))
			{
				managerVolume = volume;
			}
		}
	}
}
