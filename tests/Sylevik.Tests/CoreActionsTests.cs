/*
 * Covers action components meant to be wired to events: revealing objects, animator and behaviour
 * switches, spawning and replacing with prefabs, reflection-based field setters, player-pref
 * writers and toggles, toggle forwarding, the website opener, and analytics and quality actions.
 * Most are driven by calling Run or a named method directly, with time advanced through StandIn
 * and logged output checked in Lines. The prefs test quits and restarts to show that values
 * outlast a session.
 */
using System.Collections.Generic;
using Sylevik;
using Sylevik.Analytics.Actions;
using Sylevik.Core;
using Sylevik.Core.Actions;
using Sylevik.Core.Extensions;
using Sylevik.Essentials.Actions;
using UnityEngine;
using Xunit;
using Toggle = Sylevik.Core.Actions.Toggle;

public class CoreActionsTests : GameTest
{
	/// <summary>
	/// Kept inactive so components added afterwards do not wake before their fields are set.
	/// </summary>
	static GameObject Inactive(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	[Fact]
	public void ActivatorRevealsItsTargetsAtOnceOrOnePerFrame()
	{
		var a = new GameObject("A");
		var b = new GameObject("B");
		var root = Inactive("Reveal");
		var now = root.AddComponent<Activator>();
		now.targets = new[] { a, b };
		// deactivateOnAwake hides the targets when the root becomes active, and with delay 0.5
		// both appear together: 0.4 s is too early, 0.6 s is enough.
		now.deactivateOnAwake = true;
		now.delay = 0.5f;
		root.SetActive(true);
		Assert.False(a.activeSelf || b.activeSelf);
		StandIn.Run(0.4f);
		Assert.False(a.activeSelf);
		StandIn.Run(0.2f);
		Assert.True(a.activeSelf && b.activeSelf);

		var c = Inactive("C");
		var d = Inactive("D");
		var slow = new GameObject("Slow").AddComponent<Activator>();
		slow.autoRun = false;
		slow.async = true;
		// The null entry is skipped but still counted: c and d turn on in consecutive frames,
		// onActivate fires on the third frame, and progress records 1/3 and 2/3.
		slow.targets = new[] { c, null, d };
		var progress = new List<float>();
		int done = 0;
		slow.onProgress += (p, go) => progress.Add(p);
		slow.onActivate += targets => done++;
		slow.Run();
		Assert.False(c.activeSelf);
		StandIn.Frame();
		Assert.True(c.activeSelf);
		Assert.False(d.activeSelf);
		StandIn.Frame();
		Assert.True(d.activeSelf);
		Assert.Equal(0, done);
		StandIn.Frame();
		Assert.Equal(new[] { 1f / 3f, 2f / 3f }, progress);
		Assert.Equal(1, done);
	}

	[Fact]
	public void AnimatorActionsSetSpeedAndNamedLayerWeight()
	{
		var go = new GameObject("Lumpy");
		var own = go.AddComponent<Animator>();
		var other = new GameObject("Other").AddComponent<Animator>();
		var actions = go.AddComponent<AnimatorActions>();
		actions.targets = new[] { other };

		// Speed is one over the duration, 1 / 2 = 0.5; while targetThisObject holds, only the own
		// animator changes and the targets list is used once it is off.
		actions.SetSpeedFromDuration(2f);
		Assert.Equal(0.5f, own.speed);
		Assert.Equal(1f, other.speed);
		actions.targetThisObject = false;
		actions.SetSpeed(3f);
		Assert.Equal(3f, other.speed);
		Assert.Equal(0.5f, own.speed);

		own.runtimeAnimatorController = new RuntimeAnimatorController();
		own.runtimeAnimatorController.AddLayer("Face");
		// The name resolves to a layer index, Face being 1 after the base layer; an unknown name
		// logs an error instead of throwing.
		own.SetLayerWeight("Face", 0.75f);
		Assert.Equal(0.75f, own.GetLayerWeight(1));
		own.SetLayerWeight("Tail", 1f);
		Assert.Contains("Error: No layer with name 'Tail' found.", Lines);
	}

	[Fact]
	public void BehaviourActionsEnableDisableAndDestroyTheirTargets()
	{
		var go = new GameObject("Panel");
		var first = go.AddComponent<Toggle>();
		var second = go.AddComponent<Activator>();
		var actions = go.AddComponent<BehaviourActions>();
		actions.targetThisObject = false;
		actions.targets = new Behaviour[] { first, second };

		// With targetThisObject off, the actions component itself stays enabled.
		actions.Disable();
		Assert.False(first.enabled || second.enabled);
		Assert.True(actions.enabled);
		actions.Enable();
		Assert.True(first.enabled && second.enabled);

		// Destroy takes effect at the end of the frame, so the target still exists until
		// StandIn.Frame; DestroyImmediate removes it at once.
		actions.Destroy();
		Assert.True(first != null);
		StandIn.Frame();
		Assert.True(first == null && second == null);

		var third = go.AddComponent<Toggle>();
		actions.targets = new Behaviour[] { third };
		actions.DestroyImmediate();
		Assert.True(third == null);

		// With targetThisObject on, the component acts on itself, and only the component is
		// destroyed, not its game object.
		actions.targetThisObject = true;
		actions.SetEnabled(false);
		Assert.False(actions.enabled);
		actions.DestroyImmediate();
		Assert.True(actions == null);
		Assert.True(go != null);
	}

	[Fact]
	public void InstantiatePrefabSpawnsAtItsPlaceAndLinksTheCopy()
	{
		var prefab = StandIn.CreatePrefab("Switch");
		prefab.AddComponent<Toggle>();
		var parent = new GameObject("Shelf").transform;
		parent.position = new Vector3(10f, 0f, 0f);
		var remote = new GameObject("Remote").AddComponent<ToggleDelegate>();

		var root = Inactive("Spawner");
		// The link writes the spawned copy's component into the remote's field named other; the
		// spawner gets it through sourceLinks.
		var link = root.AddComponent<LinkObjects>();
		link.destObject.direct = remote;
		link.field = "other";
		var spawner = root.AddComponent<InstantiatePrefab>();
		spawner.prefab = prefab;
		spawner.parent = parent;
		// Position and rotation are set in world space, so the copy lands at (1, 2, 3) although
		// its parent sits at x = 10.
		spawner.setPosition = spawner.setRotation = spawner.setScale = true;
		spawner.position = new Vector3(1f, 2f, 3f);
		spawner.rotation = new Vector3(0f, 90f, 0f);
		spawner.scale = new Vector3(2f, 2f, 2f);
		spawner.sourceLinks = new[] { link };
		root.SetActive(true);

		var copy = spawner.Run();
		Assert.Equal("Switch(Clone)", copy.name);
		Assert.Same(parent, copy.transform.parent);
		Assert.True(copy.transform.position == new Vector3(1f, 2f, 3f));
		Assert.True(copy.transform.rotation == Quaternion.Euler(0f, 90f, 0f));
		Assert.True(copy.transform.localScale == new Vector3(2f, 2f, 2f));
		Assert.Same(copy.GetComponent<Toggle>(), remote.other);
		// The remote forwards SetTrue to the linked toggle; pointed at itself, SetTrue leaves its
		// own state false.
		remote.SetTrue();
		Assert.True(copy.GetComponent<Toggle>().state);
		remote.other = remote;
		remote.SetTrue();
		Assert.False(remote.state);

		var crate = StandIn.CreatePrefab("Crate");
		// The spawner can load the prefab from a resource path instead of a direct reference.
		StandIn.RegisterResource("Props/Crate", crate);
		var fromResource = new GameObject("ResourceSpawner").AddComponent<InstantiatePrefab>();
		fromResource.prefabResource.path = "Props/Crate";
		Assert.Equal("Crate(Clone)", fromResource.Run().name);
	}

	[Fact]
	public void ReplaceWithPrefabSwapsTheObjectForACopy()
	{
		var prefab = StandIn.CreatePrefab("Tree");
		var parent = new GameObject("Forest").transform;
		var stump = new GameObject("Stump");
		stump.transform.parent = parent;
		stump.transform.position = new Vector3(5f, 0f, 1f);
		var replace = stump.AddComponent<ReplaceWithPrefab>();
		replace.prefab = prefab;
		// copyTranslate gives the copy the stump's position, and the copy takes the stump's place
		// under the same parent.
		replace.copyTranslate = true;

		replace.Run();
		Assert.True(stump == null);
		var tree = parent.GetChild(0).gameObject;
		Assert.Equal("Tree(Clone)", tree.name);
		Assert.True(tree.transform.position == new Vector3(5f, 0f, 1f));
	}

	[Fact]
	public void FieldSettersWriteNamedFieldsByReflection()
	{
		var toggle = new GameObject("Switch").AddComponent<Toggle>();
		var setBool = toggle.gameObject.AddComponent<SetBoolField>();
		setBool.target = toggle;
		// The private backing field _state is written by name through reflection.
		setBool.field = "_state";
		setBool.boolValue = true;
		setBool.Run();
		Assert.True(toggle.state);

		var spawner = new GameObject("Spawner").AddComponent<InstantiatePrefab>();
		var remote = new GameObject("Remote").AddComponent<ToggleDelegate>();
		var setter = spawner.gameObject.AddComponent<SetGameObjectField>();
		setter.objectValue = toggle.gameObject;
		setter.behaviour = spawner;
		// The same GameObject fills a GameObject field, a Transform field with its transform, and
		// a component field with its matching component, here the Toggle.
		setter.field = "prefab";
		setter.Run();
		Assert.Same(toggle.gameObject, spawner.prefab);
		setter.field = "parent";
		setter.Run();
		Assert.Same(toggle.transform, spawner.parent);
		setter.behaviour = remote;
		setter.field = "other";
		setter.Run();
		Assert.Same(toggle, remote.other);
	}

	[Fact]
	public void FieldSettersWarnOfAWrongTypeAndSkipAMissingName()
	{
		var activator = new GameObject("Reveal").AddComponent<Activator>();
		var setBool = activator.gameObject.AddComponent<SetBoolField>();
		setBool.target = activator;
		// delay is a float, so the bool write is refused with a warning; the unknown name nothing
		// is skipped without a log line.
		setBool.field = "delay";
		setBool.boolValue = true;
		setBool.Run();
		setBool.field = "nothing";
		setBool.Run();
		Assert.Equal(0f, activator.delay);

		// The static form also warns, naming the field, and autoRun keeps its value.
		SetGameObjectField.SetField(activator, "autoRun", activator.gameObject);
		Assert.True(activator.autoRun);
		Assert.Equal(new[] { "Warning: Invalid field type: System.Single", "Warning: Invalid field type for field 'autoRun': System.Boolean" }, Lines);
	}

	[Fact]
	public void PlayerPrefActionsWriteReadAndFlipPrefsKeptAfterARestart()
	{
		var go = new GameObject("Settings");
		var prefs = go.AddComponent<PlayerPrefsActions>();
		prefs.key = "volume";
		var onChange = new UnityEngine.Events.UnityEvent();
		// Persistent listeners call the methods by name with stored arguments, as an event wired
		// in the inspector would.
		onChange.AddPersistentListener(prefs, "SetFloat", 0.5f);
		onChange.AddPersistentListener(prefs, "EnableBool", "music");
		onChange.Invoke();
		prefs.SetInt("coins", 3);
		prefs.SetString("name", "Lumpy");
		prefs.SetString("stale", "x");
		prefs.Delete("stale");
		var setPref = go.AddComponent<SetPlayerPref>();
		setPref.key = "theme";
		setPref.val = "summer";
		// SetPlayerPref logs the key and value it writes.
		setPref.Run();
		Assert.Contains("Set Player Pref: \"theme\" = \"summer\"", Lines);

		var music = go.AddComponent<TogglePlayerPref>();
		music.key = "music";
		// music was just set on through the event; a key never written also reads as on, as sounds
		// shows after the restart.
		Assert.True(music.state);
		music.Toggle();
		Assert.Equal(0, PlayerPrefs.GetInt("music"));

		// Quit and restart drop the scene, so the values asserted next come back only from saved
		// prefs.
		Application.Quit();
		Restart();
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("volume"));
		Assert.Equal(3, PlayerPrefs.GetInt("coins"));
		Assert.Equal("Lumpy", PlayerPrefs.GetString("name"));
		Assert.Equal("summer", PlayerPrefs.GetString("theme"));
		Assert.False(PlayerPrefs.HasKey("stale"));
		var again = new GameObject("Settings").AddComponent<TogglePlayerPref>();
		again.key = "music";
		Assert.False(again.state);
		again.key = "sounds";
		Assert.True(again.state);

		// DeleteAll clears every key, including those saved before the restart.
		again.gameObject.AddComponent<PlayerPrefsActions>().DeleteAll();
		Assert.False(PlayerPrefs.HasKey("coins"));
	}

	[Fact]
	public void TogglesFlipTheirStateAndRaiseTheirEvents()
	{
		var go = Inactive("Switch");
		var toggle = go.AddComponent<Toggle>();
		var seen = new List<bool>();
		((ITogglable)go.GetComponent(typeof(ITogglable))).onToggle += seen.Add;
		go.SetActive(true);
		StandIn.Frame();
		Assert.Equal(new[] { false }, seen);
		toggle.Toggle();
		toggle.SetTrue();
		toggle.SetFalse();
		Assert.Equal(new[] { false, true, false }, seen);

		var panel = Inactive("Panel");
		var forward = panel.AddComponent<ToggleDelegate>();
		// With checkOnStart off the delegate raises nothing on start, so only later changes are
		// forwarded.
		forward.checkOnStart = false;
		go.transform.parent = panel.transform;
		var forwarded = new List<bool>();
		forward.onToggle += forwarded.Add;
		forward.FindInChildren();
		panel.SetActive(true);
		StandIn.Frame();
		Assert.Same(toggle, forward.other);
		forward.Toggle();
		Assert.True(toggle.state);
		Assert.True(forward.state);
		toggle.SetFalse();
		Assert.Equal(new[] { true, false }, forwarded);

		// Once the panel is inactive, changes of the child toggle are no longer forwarded.
		panel.SetActive(false);
		toggle.SetTrue();
		Assert.Equal(new[] { true, false }, forwarded);
	}

	[Fact]
	public void OpenWebsiteOpensItsAddressWhenSentRun()
	{
		var site = new GameObject("Help").AddComponent<OpenWebsite>();
		site.title = "Help";
		site.message = "Open the help pages?";
		site.address = "https://example.org/help";
		// Run logs the confirmation title and message first, then the opened address.
		site.SendMessage("Run");
		Assert.Equal(new[] { "OpenPageAlert: Help - Open the help pages?", "Application.OpenURL: https://example.org/help" }, Lines);
	}

	[Fact]
	public void AnalyticsActionsReachTheProvidedManager()
	{
		Scene.Build();
		StandIn.Frame();
		var actions = new GameObject("Buttons").AddComponent<AnalyticsActions>();
		// The boot already began one session, so this explicit start makes two.
		actions.StartSession();
		actions.LogEvent("HelpOpened");
		Assert.Equal(2, System.Array.FindAll(Lines, l => l == "DebugAnalyticsService: BeginSession").Length);
		// With no parameters, the logged event line ends in a trailing space.
		Assert.Contains("DebugAnalyticsService: LogEvent(HelpOpened) ", Lines);
	}

	[Fact]
	public void QualitySettingsActionsSwitchLevelByName()
	{
		var quality = new GameObject("Options").AddComponent<QualitySettingsActions>();
		// Levels are chosen by name; an unknown name logs nothing and leaves the level unchanged.
		quality.SetQualityLevel("Fantastic");
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		quality.SetQualityLevel("Simple");
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		quality.SetQualityLevel("Ultra");
		Assert.Equal(2, QualitySettings.GetQualityLevel());
	}
}
