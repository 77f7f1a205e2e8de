using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Sylevik.Sequences;

namespace Sylevik.Audio
{
	/// <summary>
	/// Manager class for sound effects, music, and narration. There should be
	/// (at most) one of each per group (e.g. "Sounds" and "Music"). Use Get()
	/// and Create() to retrieve/create an AudioManager for the groups.
	/// </summary>
	public class AudioManager : MonoBehaviour 
	{
		public enum Type
		{
			SoundEffects,
			Music,
			Narration,
		}
		
		public delegate void OnSetEnabled(string group, bool state);
		public static event OnSetEnabled onSetEnabled = delegate {};

		public delegate void OnSetVolume(string group, float volume);
		public static event OnSetVolume onSetVolume = delegate {};

		private const string prefKeyEnabledFormat = "Audio{0}Enabled";
		private const string prefKeyVolumeFormat = "Audio{0}Volume";
		
		private static Dictionary<string, AudioManager> _instances = new Dictionary<string, AudioManager>();
		private static Dictionary<string, Type> defaultTypes = new Dictionary<string, Type>()
		{
			{ "Music", Type.Music },
			{ "Narration", Type.Narration },
		};
		
		public Type type;
		public string groupName;
		
		public float defaultFadeTime = 0.25f;
	  
        private bool _fading;
		
		/// <summary>
		/// List of all audio sources to play sounds and effects. 
		/// </summary>
		private List<AudioSource> activeAudioSources = new List<AudioSource>();
		private Queue<AudioSource> audioSourcePool = new Queue<AudioSource>();
		private Dictionary<string, NamedAudioClip> clipMap = new Dictionary<string, NamedAudioClip>();
		
		/// <summary>
		/// The number of audio sources to allocate and use for sound effects.
		/// </summary>
		public int audioSourceCount = 20;
		
		// music fading management
		private int currentTrackIndex = 0;
		private int previousTrackIndex = 0;
		private int currentNarrationTrackIndex = 0;
		private int previousNarrationTrackIndex = 0;
		
		private string actionContextName;
		
		private FadeInfo nextFade;

		/// <summary>
		/// Gets a pointer to the instance of the AudioManager corresponding to groupName.
		/// </summary>
		/// <returns>The <see cref="Sylevik.Audio.AudioManager"/>.</returns>
		public static AudioManager Get(string groupName) { return Get(groupName, true); }

		/// <summary>
		/// Get the AudioManager instance for the given groupName, create it if
		/// it does not exist (and create=true)
		/// </summary>
		/// <param name="groupName"></param>
		/// <param name="create"></param>
		/// <returns></returns>
		public static AudioManager Get(string groupName, bool create)
		{
			Type type = GetAutoType(groupName);
			return Get(groupName, create, type);
		}

		/// <summary>
		/// Get the AudioManager instance for the given groupName, create it if
		/// it does not exist (and create=true) with the given manager type.
		/// </summary>
		/// <param name="groupName"></param>
		/// <param name="create"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public static AudioManager Get(string groupName, bool create, Type type)
		{
			if (_instances.ContainsKey(groupName))
			{
				return _instances[groupName];
			}
			else
			{
				if(create)
					return Create(groupName, type);
			}
			return null;
		}

		/// <summary>
		/// Checks whether or not an AudioManager exists for the given groupName.
		/// </summary>
		/// <param name="groupName">Group name.</param>
		public static bool Exists(string groupName)
		{
			return _instances.ContainsKey(groupName);
		}
		
		
		private static string EnabledKeyForGroupName(string groupName)
		{   
			return string.Format(prefKeyEnabledFormat, groupName);
		}
		
		/// <summary>
		/// Sets a preference to enable/disable a manager group. Note: does not 
		/// enable/disable the manager itself, only handled by default at startup.
		/// </summary>
		/// <param name="groupName"></param>
		/// <param name="enabled"></param>
		public static void SetEnabled(string groupName, bool enabled)
		{
			SetEnabledInternal(groupName, enabled);
			if (Application.isPlaying)
			{
				UpdateEnabled(groupName);
			}
		}
		
		protected static void SetEnabledInternal(string groupName, bool enabled)
		{
			onSetEnabled(groupName, enabled);
			PlayerPrefs.SetInt(EnabledKeyForGroupName(groupName), enabled ? 1 : 0);
		}
		
		/// <summary>
		/// True by default, this pref determines whether an AudioManager is 
		/// enabled on creation. This controls the state of the AudioManager at
		/// start time, but can be set with instances changed later to 
		/// enable/disable all music or sound effects.
		/// </summary>
		/// <returns></returns>
		public static bool GetEnabled(string groupName)
		{
			return PlayerPrefs.GetInt(EnabledKeyForGroupName(groupName), 1) == 1;
		}
		
		/// <summary>
		/// Call this when the preference for groupName's enabled state has changed,
		/// so it can be applied the instance at runtime.
		/// </summary>
		/// <param name="groupName"></param>
		public static void UpdateEnabled(string groupName)
		{
			AudioManager mgr = Get(groupName, false);
			if (mgr != null)
			{
				mgr.UpdateEnabled();
			}
		}
		
		private static string VolumeKeyForGroupName(string groupName)
		{
			return string.Format(prefKeyVolumeFormat, groupName);
		}
		
		/// <summary>
		/// Sets the volume for a given AudioManager group.
		/// </summary>
		/// <param name="groupName"></param>
		/// <param name="volume"></param>
		public static void SetVolume(string groupName, float volume)
		{
			AudioManager manager = Get(groupName);
			manager.volume = volume;
			if (Application.isPlaying)
			{
				UpdateVolume(groupName);
			}
		}
		
		protected static void SetVolumeInternal(string groupName, float volume)
		{
			onSetVolume(groupName, volume);
			PlayerPrefs.SetFloat(VolumeKeyForGroupName(groupName), volume);
		}
		
		/// <summary>
		/// Gets the current volume setting for a group.
		/// </summary>
		/// <returns></returns>
		public static float GetVolume(string groupName)
		{
			return PlayerPrefs.GetFloat(VolumeKeyForGroupName(groupName), 1);
		}
		
		/// <summary>
		/// Notifies an instance to update its volumes. This should be done for
		/// all volume changes, to maintain consistency in effect volumes.
		/// </summary>
		/// <param name="groupName"></param>
		public static void UpdateVolume(string groupName)
		{
			AudioManager mgr = Get(groupName, false);
			if (mgr != null)
			{
				mgr.UpdateVolumes();
			}
		}
		
		/// <summary>
		/// Creates a new AudioManager using the given groupName.
		/// </summary>
		/// <param name="groupName">Group name.</param>
		/// <returns>New or existing AudioManager</returns>
		public static AudioManager Create(string groupName)
		{
			Type type = GetAutoType(groupName);
			return Create(groupName, type);
		}

		/// <summary>
		/// Creates a new AudioManager using the given groupName and type. If
		/// one exists for the groupName, the existing manager is returned (which
		/// does not change the type even if it is different from the provided type).
		/// </summary>
		/// <param name="groupName"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public static AudioManager Create(string groupName, Type type)
		{
			if (!Exists(groupName))
			{
				GameObject obj = new GameObject(groupName+"Manager");
				AudioManager mgr = obj.AddComponent<AudioManager>();
				mgr.SetGroupAndType(groupName, type);
				return mgr;
			}
			else
			{
	#if UNITY_EDITOR
				Debug.LogError(string.Format("An AudioManager already exists with group name: '{0}'\nType: {1}\nexisting type: {2}",
					groupName, type, _instances[groupName].type));
	#endif
			}
			return null;
		}

		/// <summary>
		/// Returns a known type for a group name. This is just a shortcut to
		/// handle common cases so creation of managers with a specified type is
		/// not always necessary.
		/// </summary>
		/// <param name="groupName"></param>
		/// <returns></returns>
		public static Type GetAutoType(string groupName)
		{
			Type type;
			defaultTypes.TryGetValue(groupName, out type);
			return type;
		}
		
		void OnDestroy()
		{
			// A duplicate that Init destroys shares the registered manager's context name, so it
			// leaves that manager's sequences and entry be.
			if (_instances.ContainsKey(groupName) && _instances[groupName] != this)
			{
				return;
			}
			_instances.Remove(groupName);
			Sequencer.StopAllSequencesInContext(actionContextName);
		}
		
		/// <summary>
		/// Wake up and perform any pregame tasks before Start(), so all AudioManagers are ready.
		/// </summary>
		void Awake() 
		{
			if (!string.IsNullOrEmpty(groupName))
			{
				Init();
			}
			
			actionContextName = "AudioManager_"+name;
			Sylevik.Sequences.Sequencer.Create();
		}
		
		protected void SetGroupAndType(string groupName, Type type)
		{
			if (groupName != this.groupName || type != this.type)
			{
				if (!string.IsNullOrEmpty(groupName))
				{
					if (_instances.ContainsKey(groupName) && _instances[groupName] == this)
					{
						_instances.Remove(groupName);
					}
				}
				this.groupName = groupName;
				this.type = type;
				Init();
			}
		}
		
		protected void Init()
		{
			if (Exists(groupName))
			{
				Debug.LogError(string.Format("An AudioManager already exists with group name: '{0}'", groupName));
				Destroy(gameObject);
				return;
			}
			_instances[groupName] = this;
			DontDestroyOnLoad(gameObject);
			
			_masterVolume = PlayerPrefs.GetFloat(VolumeKeyForGroupName(groupName), 1);
			
			if (type == Type.SoundEffects)
			{
				InitSoundEffects();
			}
			else if (type == Type.Music)
			{
				InitMusic();
			}
			else if (type == Type.Narration)
			{
				InitNarration();
			}
			
			UpdateEnabled();
			UpdateVolumes();
		}
		
		protected void InitMusic()
		{
			activeAudioSources = new List<AudioSource>();
			for(int i = 0; i <= 1; i++)
			{
				GameObject childObj = new GameObject("Track" + i);
				AudioSource audio = childObj.AddComponent<AudioSource>();
				audio.priority = 20;
				audio.volume = 0;
				audio.playOnAwake = false;
				audio.loop = true;
				childObj.transform.parent = transform;
				activeAudioSources.Add(audio);
			}
			
			currentTrackIndex = 1;
			previousTrackIndex = 0;
		}
		
		protected void InitSoundEffects()
		{
			activeAudioSources = new List<AudioSource>();
			audioSourcePool = new Queue<AudioSource>();
			
			for (int i = 0; i < audioSourceCount; i++)
			{
				GameObject childObj = new GameObject("AudioSource" + i);
				AudioSource newSrc = childObj.AddComponent<AudioSource>();
				audioSourcePool.Enqueue(newSrc);
				childObj.transform.parent = transform;
			}
		}
		
		protected void InitNarration()
		{
			activeAudioSources = new List<AudioSource>();
			for(int i = 0; i <= 1; i++)
			{
				GameObject childObj = new GameObject("NarrationTrack"+ i);
				AudioSource audio = childObj.AddComponent<AudioSource>();
				audio.playOnAwake = (i==0);
				audio.loop = false;
				childObj.transform.parent = transform;
				activeAudioSources.Add(audio);
			}
			
			currentNarrationTrackIndex = 1;
			 previousNarrationTrackIndex = 0;
		}

		/// <summary>
		/// Notify this instance to retrieve its enabled state from the
		/// global pref.
		/// </summary>
		public void UpdateEnabled()
		{
			enabled = GetEnabled(groupName);
		}

		/// <summary>
		/// Notify this instance to update the volumes of all audio 
		/// sources. Should be called any time the master volume is changed,
		/// or when the sound effect volumes are changed.
		/// </summary>
		public void UpdateVolumes()
		{
			if (!Application.isPlaying)
			{
				return;
			}
			if (type == Type.SoundEffects)
			{
				foreach (AudioSource src in activeAudioSources)
				{
					NamedAudioClip namedClip;
					// An external source may have been destroyed while it played.
					if (src != null && clipMap.TryGetValue(src.clip.name, out namedClip))
					{
						src.volume = namedClip.volume * volume;
					}
				}
			}
			else if (type == Type.Music)
			{
				if (currentTrack.clip != null)
				{
					currentTrack.volume = volume;
				}
				previousTrack.volume = 0;
			}
			else if (type == Type.Narration)
			{
				currentNarrationTrack.volume = volume;
				previousNarrationTrack.volume = 0;
			}
		}

		public void AddSoundBank(AudioClipBank bank)
		{
			foreach (NamedAudioClip clip in bank.clips)
			{
				clipMap[clip.name] = clip;
			}
		}

		public void AddNamedAudioClip(NamedAudioClip clip)
		{
			clipMap[clip.name] = clip;
		}
	
		public bool RemoveNamedAudioClip(string name)
		{
			return clipMap.Remove(name);
		}
		
		public NamedAudioClip GetNamedAudioClip(string name)
		{
			NamedAudioClip clip;
			if (clipMap.TryGetValue(name, out clip))
			{
				return clip;
			}
			return null;
		}
		
		public void Play(string name)
		{
			NamedAudioClip clip;
			if (clipMap.TryGetValue(name, out clip))
			{
				Play(clip);
			}
		}

		public void Play(NamedAudioClip namedClip)
		{
			if (type == Type.SoundEffects)
			{
				PlayEffect(namedClip.clip, namedClip.volume);
			}
			else if (type == Type.Music)
			{
				PlayMusic(namedClip.clip, defaultFadeTime);
			}
			else if (type == Type.Narration)
			{
				PlayNarration(namedClip.clip, namedClip.volume);
			}
		}
		
		public void Play(AudioClip clip)
		{
			if (type == Type.SoundEffects)
			{
				PlayEffect(clip, 1);
			}
			else if (type == Type.Music)
			{
				PlayMusic(clip, defaultFadeTime);
			}
			else if (type == Type.Narration)
			{
				PlayNarration(clip, 1);
			}
		}
		
		public void StopMusic()
		{
			currentTrack.Stop();
			previousTrack.Stop();
		}
		
		public void StopOnFinish()
		{
			AudioSource thisTrack = currentTrack;
			thisTrack.loop = false;
			
			Sequencer.RunNew(actionContextName).ThenWaitUntil(
				delegate(float t)
				{
					return !thisTrack.isPlaying;
				}
			).ThenDo(
				delegate()
				{
					thisTrack.loop = true;
				}
			);
		}
		
		public bool fading
		{
			get { return _fading; }
		}
		
		private class FadeInfo
		{
			public AudioClip clip;
			public float fadeTime;
			public bool matchTime;
			public float targetVolume;
			
			public FadeInfo(AudioClip clip, float fadeTime, bool matchTime, float targetVolume)
			{
				this.clip = clip;
				this.fadeTime = fadeTime;
				this.matchTime = matchTime;
				this.targetVolume = targetVolume;
			}
		}
		
		public AudioSource currentTrack
		{
			get
			{
				if (type == Type.Music && currentTrackIndex < activeAudioSources.Count)
				{
					return activeAudioSources[currentTrackIndex];
				}
				return null;
			}
		}
		
		public AudioSource previousTrack
		{
			get
			{
				if (type == Type.Music && previousTrackIndex < activeAudioSources.Count)
				{
					return activeAudioSources[previousTrackIndex];
				}
				return null;
			}
		}
		
		public AudioSource currentNarrationTrack
		{
			get
			{
				if (type == Type.Narration && currentNarrationTrackIndex < activeAudioSources.Count)
				{
					return activeAudioSources[currentNarrationTrackIndex];
				}
				return null;
			}
		}
		
		public AudioSource previousNarrationTrack
		{
			get
			{
				if (type == Type.Narration && previousNarrationTrackIndex < activeAudioSources.Count)
				{
					return activeAudioSources[previousNarrationTrackIndex];
				}
				return null;
			}
		}
		
		public new bool enabled {
			get {
				return base.enabled;
			}
			set {
				base.enabled = value;
				SetEnabledInternal(groupName, enabled);
				UpdateVolumes();
			}
		}

		public bool muted {
			get {
				return !enabled;
			}
			set {
				enabled = !value;
			}
		}
	
		private float _masterVolume = 1;
		/// <summary>
		/// Convenience method to set the current volume, returns 0 if enabled
		/// is false, otherwise returns the current master volume for the group.
		/// </summary>
		public float volume {
			get {
				return enabled ? _masterVolume : 0;
			}
			set {
				if (_masterVolume != value)
				{
					_masterVolume = value;
					SetVolumeInternal(groupName, _masterVolume);
					UpdateVolumes();
				}
			}
		}
		
		/// <summary>
		/// Change the current music track to the named clip.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="fadeTime"></param>
		public void PlayMusic(string name, float fadeTime)
		{
			PlayMusic(name, fadeTime, false);
		}

		/// <summary>
		/// Change the current music track to the named clip.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="fadeTime"></param>
		/// <param name="matchTime">Start playing the clip at the same time as the currently playing clip.</param>
		public void PlayMusic(string name, float fadeTime, bool matchTime)
		{
			NamedAudioClip clip;
			if (clipMap.TryGetValue(name, out clip))
			{
				PlayMusic(clip, fadeTime, matchTime);
			}
		}
		
		public void PlayMusic(NamedAudioClip namedClip, float fadeTime)
		{
			PlayMusic(namedClip, fadeTime, false);
		}
		
		public void PlayMusic(NamedAudioClip namedClip, float fadeTime, bool matchTime)
		{
			PlayMusic(namedClip.clip, fadeTime, matchTime);
		}
		
		/// <summary>
		/// Change the current music track to a new clip.
		/// </summary>
		/// <param name="clip"></param>
		/// <param name="fadeTime"></param>
		public void PlayMusic(AudioClip clip, float fadeTime)
		{
			PlayMusic(clip, fadeTime, false);
		}

		/// <summary>
		/// Change the current music track to a new clip.
		/// </summary>
		/// <param name="clip"></param>
		/// <param name="fadeTime"></param>
		/// <param name="matchTime"></param>
		public void PlayMusic(AudioClip clip, float fadeTime, bool matchTime)
		{
			PlayMusic(clip, fadeTime, matchTime, 1);
		}
		
		/// <summary>
		/// Change the current music track to a new clip.
		/// </summary>
		/// <param name="clip"></param>
		/// <param name="fadeTime"></param>
		/// <param name="matchTime"></param>
		public void PlayMusic(AudioClip clip, float fadeTime, bool matchTime, float targetVolume)
		{
			if (currentTrack.clip == clip)
			{
				return;
			}

			if (fading && (currentTrack.volume == 0 || previousTrack.volume == 0 || currentTrack.clip == null || previousTrack.clip == null || currentTrack.clip == clip || previousTrack.clip == clip))
			{
				// cancel existing fade
				StopAllCoroutines();
				nextFade = null;
				_fading = false;
			}
			
			if (nextFade == null)
			{
				nextFade = new FadeInfo(clip, fadeTime, matchTime, targetVolume);
				StartCoroutine(FadeInTrack());
			}
			else
			{
				// if a clip is currently setup to play, and we've asked for a new
				// clip to play afterwards, change out the clip
				nextFade = new FadeInfo(clip, fadeTime, matchTime, targetVolume);
			}
		}

		/// <summary>
		/// Coroutine that fades in the next music track.
		/// </summary>
		/// <returns></returns>
		public IEnumerator FadeInTrack()
		{
			while (fading)
			{
				yield return null;
			}
			
			if (nextFade == null)
			{
				yield break;
			}
			
			_fading = true;
			
			if (previousTrack.clip == nextFade.clip || (previousTrack.clip == null && currentTrack.clip != nextFade.clip) || previousTrack.volume < currentTrack.volume)
			{
				int newCurrent = previousTrackIndex;
				previousTrackIndex = currentTrackIndex;
				currentTrackIndex = newCurrent;
			}
			
			AudioSource thisTrack = currentTrack;
			AudioSource oldTrack = previousTrack;

			thisTrack.clip = nextFade.clip;
			
			if (!thisTrack.isPlaying)
			{
				thisTrack.Play();
			}

			if (nextFade.matchTime && oldTrack != null)
			{
				thisTrack.time = oldTrack.time;
			}
			else if(thisTrack.volume == 0)
			{
				thisTrack.time = 0;
			}
			
			float fadeTime = nextFade.fadeTime;
			float targetVolume = nextFade.targetVolume;
			nextFade = null;
			
			float aStartVolume = thisTrack.volume;
			float bStartVolume = oldTrack.volume;
			
			foreach(float t in Sylevik.Math.Interpolate.Value(fadeTime, Sylevik.Math.Interpolate.Type.Linear))
			{
				thisTrack.volume = Mathf.Lerp( aStartVolume, volume * targetVolume, t );
				oldTrack.volume = Mathf.Lerp (bStartVolume, 0, t);
				
				yield return null;
			}
			_fading = false;
		}
		
		public void PlayMusicOnFinish(AudioClip clip)
		{
			if (currentTrack.clip == clip)
			{
				return;
			}
			
			int newCurrent = previousTrackIndex;
			previousTrackIndex = currentTrackIndex;
			currentTrackIndex = newCurrent;
			
			AudioSource thisTrack = currentTrack;
			AudioSource oldTrack = previousTrack;

			if (oldTrack.clip == null)
			{
				thisTrack.clip = clip;
				thisTrack.volume = volume;
				thisTrack.Play();
				return;
			}
			
			float finishTime = Time.time + oldTrack.clip.length - oldTrack.time;
			
			Sequencer.RunNew(actionContextName)
			.ThenWaitUntil(delegate(float t)
			{
					return !fading && Time.time >= finishTime;
			})
			.ThenDo(delegate()
			{
				_fading = true;
				thisTrack.clip = clip;
				thisTrack.Play();
				
				if (oldTrack != null)
				{
					thisTrack.time = oldTrack.time;
				}
				else
				{
					thisTrack.time = 0;
				}
			})
			.ThenAnimate(delegate(float t)
			{
				thisTrack.volume = t * volume;
				oldTrack.volume = (1 - t) * volume;
			}, 0.3f, IntervalFunction.Linear)
			.ThenDo(delegate()
			{
				oldTrack.Stop();
				_fading = false;
			});
		}
		
		public void PlayEffect(NamedAudioClip namedClip)
		{
			PlayEffect(namedClip, namedClip.volume);
		}
		
		public void PlayEffect(string name, float volume)
		{
			NamedAudioClip clip;
			if (clipMap.TryGetValue(name, out clip))
			{
				PlayEffect(clip, volume);
			}
		}
		
		public void PlayEffect(string name, float volume, float pitch)
		{
			NamedAudioClip clip;
			if (clipMap.TryGetValue(name, out clip))
			{
				PlayEffect(clip, volume, pitch);
			}
		}
		
		public void PlayEffect(NamedAudioClip namedClip, float volume)
		{
			PlayEffect(namedClip.clip, volume);
		}
		
		public void PlayEffect(NamedAudioClip namedClip, float volume, float pitch)
		{
			PlayEffect(namedClip.clip, volume, pitch);
		}
		
		public void PlayEffect(AudioClip clip, float volume)
		{
			PlayEffect(clip, volume, 1);
		}

		/// <summary>
		/// Play a sound effect. Note: if all audio sources are in use, no effect will be heard.
		/// </summary>
		/// <param name="clip">The AudioClip to play.</param>
		/// <param name="volume"></param>
		public void PlayEffect(AudioClip clip, float volume, float pitch)
		{
			if (!enabled) { return; }
			
			if (audioSourcePool.Count == 0)
			{
				Debug.LogWarning("No available audio sources to play effect.");
				return;
			}
			
			if (clip == null)
			{
				Debug.LogWarning("AudioManager.PlayEffect: AudioClip is null.");
				return;
			}
			
			AudioSource src = audioSourcePool.Dequeue();
			activeAudioSources.Add(src);
			
			src.clip = clip;
			src.pitch = pitch;
			src.volume = volume * this.volume;
			src.Play();
			
			Sequencer.RunNew(actionContextName).ThenWaitFor(clip.length + 0.1f).ThenDo(delegate() 
			{
				src.Stop();
				audioSourcePool.Enqueue(src);
				activeAudioSources.Remove(src);
			});
		}
		
		/// <summary>
		/// Play a sound effect from a 3d location. Note: if all audio sources are in
		/// use, no effect will be heard. Audio distance falloff is controlled by min and max
		/// distances. By default, the effect will have no falloff from 0 units - 100 distance
		/// units. see AudioSource.minDistance and AudioSource.maxDistance for more info.
		/// </summary>
		/// <param name="clip"></param>
		/// <param name="position"></param>
		/// <param name="volume"></param>
		/// <param name="pitch"></param>
		/// <param name="min">Min distance for falloff, set to match distance units used for 3d space.</param>
		/// <param name="max">Max distance for falloff, set to match distance units used for 3d space.</param>
		public void PlayEffectAtPosition(string name, Vector3 position)
		{
			PlayEffectAtPosition(name, position, 1, 1, 1, 100);
		}
		
		public void PlayEffectAtPosition(string name, Vector3 position, float volume, float pitch, float min, float max)
		{
			NamedAudioClip clip;
			if (clipMap.TryGetValue(name, out clip))
			{
				PlayEffectAtPosition(clip.clip, position, volume, pitch, min, max);
			}
		}
		
		public void PlayEffectAtPosition(AudioClip clip, Vector3 position, float volume, float pitch, float min, float max)
		{
			if (!enabled) { return; }
			
			if (audioSourcePool.Count == 0)
			{
				Debug.LogWarning("No available audio sources to play effect.");
				return;
			}
			
			if (clip == null)
			{
				Debug.LogWarning("AudioManager.PlayEffect: AudioClip is null.");
				return;
			}
			
			AudioSource src = audioSourcePool.Dequeue();
			activeAudioSources.Add(src);
			
			src.clip = clip;
			src.pitch = pitch;
			src.volume = volume * this.volume;
			src.minDistance = min;
			src.maxDistance = max;
			src.transform.position = position;
			src.Play();
			
			Sequencer.RunNew(actionContextName).ThenWaitFor(clip.length + 0.1f).ThenDo(delegate() 
			{
				src.Stop();
				audioSourcePool.Enqueue(src);
				activeAudioSources.Remove(src);
			});
		}

		/// <summary>
		/// Play an effect using an external audio source.
		/// </summary>
		/// <param name="src"></param>
		/// <param name="name"></param>
		public void PlayEffectWithSource(AudioSource src, string name)
		{
			NamedAudioClip clip;
			if (clipMap.TryGetValue(name, out clip))
			{
				PlayEffectWithSource(src, clip.clip, clip.volume, 1);
			}
		}
		
		public void PlayEffectWithSource(AudioSource src, string name, float volume, float pitch)
		{
			NamedAudioClip clip;
			if (clipMap.TryGetValue(name, out clip))
			{
				PlayEffectWithSource(src, clip.clip, volume, pitch);
			}
		}
	
		public void PlayEffectWithSource(AudioSource src, NamedAudioClip namedClip)
		{
			PlayEffectWithSource(src, namedClip.clip, namedClip.volume, 1);
		}
		
		public void PlayEffectWithSource(AudioSource src, NamedAudioClip namedClip, float volume, float pitch)
		{
			PlayEffectWithSource(src, namedClip.clip, volume, pitch);
		}
		
		public void PlayEffectWithSource(AudioSource src, AudioClip clip, float volume, float pitch)
		{
			if (!enabled) { return; }
			
			activeAudioSources.Add(src);
			
			src.clip = clip;
			src.pitch = pitch;
			src.volume = volume * this.volume;
			src.Play();
			
			Sequencer.RunNew(actionContextName).ThenWaitFor(clip.length + 0.1f).ThenDo(delegate()
			{			
				if (src != null)
				{
					src.Stop();
				}
				activeAudioSources.Remove(src);
			});
		}

		/// <summary>
		/// Play a named narration clip with a given volume.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="volume"></param>
		public void PlayNarration(string name, float volume)
		{
			NamedAudioClip clip;
			if (clipMap.TryGetValue(name, out clip))
			{
				PlayNarration(clip, volume, 1);
			}
		}
		
		public void PlayNarration(string name, float volume, float pitch)
		{
			NamedAudioClip clip;
			if (clipMap.TryGetValue(name, out clip))
			{
				PlayNarration(clip, volume, pitch);
			}
		}
		
		/// <summary>
		/// Play a named clip for narration. This is a convenience method for clips that
		/// already have volume and pitch information.
		/// </summary>
		/// <param name="namedClip"></param>
		public void PlayNarration(NamedAudioClip namedClip)
		{
			PlayNarration(namedClip, namedClip.volume, 1);
		}

		/// <summary>
		/// Play a narration clip with a given volume/pitch.
		/// </summary>
		/// <param name="namedClip"></param>
		public void PlayNarration(NamedAudioClip namedClip, float volume, float pitch)
		{
			PlayNarration(namedClip.clip, volume, pitch);
		}
		
		public void PlayNarration(AudioClip clip, float volume)
		{
			PlayNarration(clip, volume, 1f);
		}
			
		public void PlayNarration(AudioClip clip, float volume, float pitch)
		{
			if (currentNarrationTrack.clip == clip && currentNarrationTrack.isPlaying)
			{
				return;
			}
			
			int newCurrent = previousNarrationTrackIndex;
			previousNarrationTrackIndex = currentNarrationTrackIndex;
			currentNarrationTrackIndex = newCurrent;

			previousNarrationTrack.Stop();
			currentNarrationTrack.clip = clip;
			currentNarrationTrack.pitch = pitch;
			currentNarrationTrack.volume = volume * this.volume;
			currentNarrationTrack.Play();
		}
		
		public void StopNarration()
		{
			currentNarrationTrack.Stop();
			previousNarrationTrack.Stop();
		}
	}
}
