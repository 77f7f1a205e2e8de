/*
 * Exercises the audio layer against a simulated frame clock: named AudioManager groups (Music,
 * Sounds, Narration) whose volume and mute outlast a restart, music cross-fades, pooled sound
 * effects, random clips and narration. Helpers build clips from a length in seconds, clip banks,
 * and components on inactive objects so fields are set before the component wakes. Time advances
 * through StandIn in steps of dt, and assertions read the AudioSources a group owns as children.
 */
using System.Linq;
using Sylevik.Audio;
using Sylevik.Audio.Actions;
using Sylevik.Core.Actions;
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
	/// <summary>
	/// 0.125 s is exact in binary, so summed steps land on times such as 0.5 and 1.25 with no
	/// rounding drift.
	/// </summary>
	const float dt = 0.125f;

	static AudioClip Clip(string name, float seconds)
	{
		// Samples are seconds times 44100 in one channel, so the clip length comes back as asked:
		// 0.5 s gives 22050 samples.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	static AudioClipBank Bank(params NamedAudioClip[] clips)
	{
		var bank = ScriptableObject.CreateInstance<AudioClipBank>();
		bank.clips = clips;
		return bank;
	}

	/// <summary>
	/// The object is deactivated before AddComponent so the component's wake-up waits until the
	/// caller has set its fields and reactivates the object.
	/// </summary>
	static T Inactive<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static AudioSource[] Playing(AudioManager manager)
	{
		// Idle pooled sources are filtered out; only those playing count.
		return manager.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).ToArray();
	}

	ManagedAudioSource Ambience()
	{
		// The ManagedAudioSource joins an object that already has an AudioSource, and activation
		// comes after groupName and volume are set, so it starts in Music with a base volume of
		// 0.8.
		var ambience = Inactive<AudioSource>("Ambience").gameObject.AddComponent<ManagedAudioSource>();
		ambience.groupName = "Music";
		ambience.volume = 0.8f;
		ambience.gameObject.SetActive(true);
		return ambience;
	}

	[Fact]
	public void GroupVolumeAndMuteAreSavedAndFollowedByTheSources()
	{
		var ambience = Ambience();
		var settings = new GameObject("Settings").AddComponent<AudioManagerActions>();
		var toggle = Inactive<ToggleAudioManager>("MusicToggle");
		toggle.groupName = "Music";
		toggle.gameObject.SetActive(true);
		bool? toggled = null;
		toggle.onToggle += on => toggled = on;
		MusicManager.Play(Clip("theme", 10f), 0f);
		StandIn.Run(0.5f, dt);
		var music = AudioManager.Get("Music");
		Assert.Equal(1f, music.currentTrack.volume);

		settings.SetVolume(0.5f);
		Assert.Equal(0.5f, music.currentTrack.volume);
		// The managed source scales its own volume by the group's: 0.8 × 0.5 = 0.4.
		Assert.Equal(0.4f, ambience.audioSource.volume, 5);

		// Muting disables the group and drives both the music track and the ambience to 0, and the
		// onToggle handler receives false.
		toggle.Toggle();
		Assert.False(toggled);
		Assert.False(music.enabled);
		Assert.Equal(0f, music.currentTrack.volume);
		Assert.Equal(0f, ambience.audioSource.volume);

		// After the restart, freshly built components read the saved state: still muted, with the
		// group volume of 0.5 kept.
		Application.Quit();
		Restart();
		ambience = Ambience();
		toggle = Inactive<ToggleAudioManager>("MusicToggle");
		toggle.groupName = "Music";
		toggle.gameObject.SetActive(true);
		Assert.False(toggle.state);
		Assert.Equal(0f, ambience.audioSource.volume);
		Assert.False(AudioManager.Get("Music").enabled);

		// Left with no group set, as at the first SetVolume, the actions reach Music, so unmuting
		// restores the toggle and the ambience at 0.4.
		new GameObject("Settings").AddComponent<AudioManagerActions>().Enable();
		Assert.True(toggle.state);
		Assert.Equal(0.4f, ambience.audioSource.volume, 5);
		Assert.Equal(0.5f, AudioManager.Get("Music").volume);
	}

	[Fact]
	public void MusicCrossFadesToANewClipAndSwitchesWhenTheClipEnds()
	{
		AudioClip calm = Clip("calm", 10f), chase = Clip("chase", 2f), finale = Clip("finale", 5f);
		var play = Inactive<PlayMusic>("Music");
		play.audioClip = calm;
		play.fadeTime = 0.5f;
		play.gameObject.SetActive(true);
		// One frame lets the newly active component start before Run is called.
		StandIn.Frame(dt);
		play.Run();
		StandIn.Run(1f, dt);
		var music = AudioManager.Get("Music");
		// The manager alternates between two tracks; the second stays idle until a new clip fades
		// in on it.
		AudioSource first = music.currentTrack, second = music.previousTrack;
		Assert.Same(calm, first.clip);
		Assert.True(first.isPlaying);
		Assert.Equal(1f, first.volume);

		play.audioClip = chase;
		play.Run();
		// 0.25 s into the 0.5 s fade both tracks sit at 0.5, so the cross-fade is linear.
		StandIn.Run(0.25f, dt);
		Assert.Same(chase, second.clip);
		Assert.Equal(0.5f, second.volume, 3);
		Assert.Equal(0.5f, first.volume, 3);
		StandIn.Run(0.5f, dt);
		Assert.Same(second, music.currentTrack);
		Assert.Equal(1f, second.volume);
		Assert.Equal(0f, first.volume);

		// The clip already playing again changes nothing.
		play.Run();
		StandIn.Run(0.5f, dt);
		Assert.Equal(1f, second.volume);
		Assert.Same(calm, first.clip);

		// The next clip waits for the end of the current one.
		float end = Time.time + chase.length - second.time;
		// The finale is queued, not faded in; end is the chase clip's remaining playback, its 2 s
		// length minus the time already played.
		music.PlayMusicOnFinish(finale);
		while (Time.time < end - dt) StandIn.Frame(dt);
		Assert.NotSame(finale, first.clip);
		// 0.75 s covers the last frame of the chase clip plus the 0.5 s fade; the finale then
		// plays on the first track and the second stops.
		StandIn.Run(0.75f, dt);
		Assert.Same(finale, first.clip);
		Assert.True(first.isPlaying);
		Assert.Equal(1f, first.volume);
		Assert.False(second.isPlaying);

		music.StopMusic();
		Assert.Empty(Playing(music));
	}

	[Fact]
	public void SoundEffectsPlayFromThePoolUntilTheClipEndsAndNotWhileDisabled()
	{
		// The ding entry carries its own volume of 0.5, which the pooled source takes.
		var bank = Bank(new NamedAudioClip("pop", Clip("pop", 0.5f)), new NamedAudioClip("ding", Clip("ding", 1f)) { volume = 0.5f });
		var button = Inactive<PlaySoundEffect>("Button");
		button.soundEffect = "ding";
		button.bank = bank;
		button.gameObject.SetActive(true);
		var bell = Inactive<PlaySoundEffectRandomPitch>("Bell");
		bell.soundEffect = "pop";
		bell.pitches = new[] { 0.5f, 2f };
		bell.gameObject.SetActive(true);
		// With an AudioSource of its own, this PlaySoundEffect plays there instead of taking a
		// pool source, so the pool still has one source playing.
		var speaker = Inactive<AudioSource>("Speaker").gameObject.AddComponent<PlaySoundEffect>();
		speaker.soundEffect = "pop";
		speaker.gameObject.SetActive(true);
		StandIn.Frame(dt);

		button.Run();
		var sounds = AudioManager.Get("Sounds");
		var source = Assert.Single(Playing(sounds));
		Assert.Equal("ding", source.clip.name);
		Assert.Equal(0.5f, source.volume);
		// 1.25 s outlasts the 1 s clip, after which the pool source is idle again.
		StandIn.Run(1.25f, dt);
		Assert.Empty(Playing(sounds));

		bell.Run();
		source = Assert.Single(Playing(sounds));
		Assert.Equal("pop", source.clip.name);
		Assert.Contains(source.pitch, bell.pitches);

		speaker.Run();
		Assert.True(speaker.GetComponent<AudioSource>().isPlaying);
		Assert.Single(Playing(sounds));
		StandIn.Run(1f, dt);

		// Twenty sources: the twenty-first effect finds none until one comes back.
		for (int i = 0; i < 21; i++) button.Run();
		// Of 21 runs, 20 play and the last logs exactly one warning.
		Assert.Equal(20, Playing(sounds).Length);
		Assert.Single(Lines, l => l == "Warning: No available audio sources to play effect.");
		StandIn.Run(1.25f, dt);
		button.Run();
		Assert.Single(Playing(sounds));
		StandIn.Run(1.25f, dt);

		// With Sounds disabled, neither the plain effect nor the random-pitch one plays.
		AudioManager.SetEnabled("Sounds", false);
		button.Run();
		bell.Run();
		Assert.Empty(Playing(sounds));
	}

	[Fact]
	public void PlayRandomSoundPicksAmongItsClips()
	{
		var player = Inactive<AudioSource>("Critter").gameObject.AddComponent<PlayRandomSound>();
		// The null entry can be picked and plays nothing, which is why 0 shows up among the
		// measured durations.
		player.clips = new[] { Clip("chirp", 0.25f), null, Clip("squeak", 1f) };
		player.playOnEnable = false;
		player.gameObject.SetActive(true);
		var source = player.GetComponent<AudioSource>();
		var heard = new System.Collections.Generic.HashSet<float>();
		for (int i = 0; i < 20; i++)
		{
			player.Play();
			float time = 0f;
			// Steps are counted until the source stops: the 0.25 s clip stops after two steps of
			// 0.125.
			while (source.isPlaying) { StandIn.Frame(dt); time += dt; }
			heard.Add(time);
		}
		// Twenty tries are expected to hit all three entries, giving three distinct durations.
		Assert.Equal(new[] { 0f, 0.25f, 1f }, heard.OrderBy(t => t));
	}

	[Fact]
	public void NarrationPlaysOneLineAtATime()
	{
		// A volume set first creates the Narration group.
		var settings = new GameObject("Settings").AddComponent<AudioManagerActions>();
		settings.audioGroup = "Narration";
		settings.SetVolume(0.5f);
		var narrator = Inactive<PlayNarration>("Narrator");
		narrator.bank = Bank(new NamedAudioClip("hello", Clip("hello", 2f)), new NamedAudioClip("bye", Clip("bye", 2f)));
		narrator.narrationLine = "hello";
		narrator.gameObject.SetActive(true);
		StandIn.Frame(dt);

		narrator.Run();
		var narration = AudioManager.Get("Narration");
		var line = Assert.Single(Playing(narration));
		Assert.Equal("hello", line.clip.name);
		// The line takes the group volume of 0.5 set before the narrator existed.
		Assert.Equal(0.5f, line.volume);
		StandIn.Run(0.5f, dt);
		// Running the line that is already playing keeps the same source at its position of 0.5 s
		// instead of restarting it.
		narrator.Run();
		Assert.Same(line, Assert.Single(Playing(narration)));
		Assert.Equal(0.5f, line.time);

		// A different line replaces the current one, so a single narration source is playing.
		narrator.Play("bye");
		line = Assert.Single(Playing(narration));
		Assert.Equal("bye", line.clip.name);
		StandIn.Run(2.5f, dt);
		Assert.Empty(Playing(narration));
	}

	[Fact]
	public void SetAudioSourcesEnabledSwitchesItsSourcesWhenSentRun()
	{
		// SendMessage reaches Run by name; left unset, enable makes Run disable both sources, and
		// once it is set Run turns them back on.
		var sources = new[] { new GameObject("Rain").AddComponent<AudioSource>(), new GameObject("Wind").AddComponent<AudioSource>() };
		var action = new GameObject("Quiet").AddComponent<SetAudioSourcesEnabled>();
		action.audioSources = sources;
		action.SendMessage("Run");
		Assert.All(sources, s => Assert.False(s.enabled));
		action.enable = true;
		action.SendMessage("Run");
		Assert.All(sources, s => Assert.True(s.enabled));
	}
}
