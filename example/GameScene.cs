// The hide-and-seek scene, built as the editor would hold it: the objects, their components, the field
// links and the UnityEvent wiring, and the animator controllers that the game's assets hold. Art is
// blank and audio clips are silent placeholders.
using System;
using System.Collections.Generic;
using HideSeek;
using Sylevik.Core.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class GameScene
{
	/// <summary>
	/// The order sets each character's start: index i stands at x = (i - 1) * 4, so Red at -4, Blue
	/// at 0 and Green at 4; the music gets one clip more than this count.
	/// </summary>
	public static readonly string[] characters = { "Red", "Blue", "Green" };

	/// <summary>
	/// The root stays inactive while everything is added, so no component under it gets Awake or
	/// OnEnable until every field and listener below is set and the last line activates it.
	/// </summary>
	public static void Build()
	{
		var root = new GameObject("HideAndSeek");
		root.SetActive(false);

		// Lighting and theme.
		var sun = Child(root, "Sun");
		sun.AddComponent<Light>();
		var lightSwitch = sun.AddComponent<LightColorSwitch>();
		// These entry names are the same strings as the theme names given to ThemeController as
		// its default and to the theme buttons further down; the ambient, prop and title switches
		// use the same two names.
		lightSwitch.colors = new[] {
			new LightColorSwitch.NamedColor { name = "summer", color = new Color(1f, 0.95f, 0.8f) },
			new LightColorSwitch.NamedColor { name = "winter", color = new Color(0.7f, 0.8f, 1f) },
		};
		var ambient = Child(root, "Ambient").AddComponent<SceneAmbientSettingsSwitch>();
		ambient.colors = new[] {
			new SceneAmbientSettingsSwitch.Settings { name = "summer", skyColor = new Color(0.5f, 0.8f, 1f), equatorColor = new Color(0.6f, 0.8f, 0.5f), groundColor = new Color(0.3f, 0.5f, 0.2f), cameraColor = new Color(0.5f, 0.8f, 1f) },
			new SceneAmbientSettingsSwitch.Settings { name = "winter", skyColor = new Color(0.8f, 0.85f, 0.95f), equatorColor = new Color(0.9f, 0.9f, 0.95f), groundColor = new Color(0.95f, 0.95f, 1f), cameraColor = new Color(0.75f, 0.8f, 0.9f) },
		};
		var props = Child(root, "Props");
		var summerProps = Child(props, "SummerProps");
		var winterProps = Child(props, "WinterProps");
		// Each theme name maps to one group of props, SummerProps or WinterProps, both children of
		// Props.
		var propSwitch = props.AddComponent<GameObjectSwitch>();
		propSwitch.gameObjects = new[] {
			new GameObjectSwitch.NamedGameObjects { name = "summer", objects = new[] { summerProps } },
			new GameObjectSwitch.NamedGameObjects { name = "winter", objects = new[] { winterProps } },
		};
		var themes = Child(root, "Themes");
		themes.AddComponent<ThemeController>().defaultTheme = "summer";
		var themeActions = themes.AddComponent<ThemeActions>();

		// The level: hiding spots around a ground that the seeker walks on.
		var level = Child(root, "Level");
		var ground = Child(level, "Ground");
		// The box is 80 by 80 and 1 deep, centred 0.5 below the ground object, so its top face
		// lies at y = 0, the height the characters start at.
		var groundCollider = ground.AddComponent<BoxCollider>();
		groundCollider.size = new Vector3(80f, 1f, 80f);
		groundCollider.center = new Vector3(0f, -0.5f, 0f);
		groundCollider.enabled = false;
		// Six spots sit on a ring of radius 14, 60 degrees apart: spot 1 at (0, 0, 14), spot 2 at
		// about (12.1, 0, 7), and so on round to spot 6 at about (-12.1, 0, 7).
		for (int i = 0; i < 6; i++)
		{
			float angle = i * 60f;
			var spot = Child(level, "HidingSpot" + (i + 1)).AddComponent<HidingSpot>();
			spot.transform.position = Quaternion.Euler(0f, angle, 0f) * new Vector3(0f, 0f, 14f);
			// Each spot is turned by its own angle, so its forward axis points straight out from
			// the centre of the ring.
			spot.transform.rotation = Quaternion.Euler(0f, angle, 0f);
			spot.groupName = "park";
		}

		// The characters.
		var lumpies = Child(root, "Lumpies");
		var resetter = lumpies.AddComponent<LumpyAnimatorResetter>();
		// One controller, one override set and one voice set are built once and shared by all
		// three characters.
		var lumpyController = LumpyController();
		var overrides = Overrides(lumpyController);
		var voices = Voices();
		// Both ring materials go to every character's search ring, the yellow one first and the
		// pale blue one second.
		var ringMaterials = new[] { Material("SearchRing", new Color(1f, 0.9f, 0.3f)), Material("SearchRingWinter", new Color(0.5f, 0.8f, 1f)) };
		for (int i = 0; i < characters.Length; i++)
			Appearance(NewLumpy(lumpies, characters[i], new Vector3((i - 1) * 4f, 0f, 0f), lumpyController, ringMaterials), overrides, voices);
		// MidPoint is a child of Lumpies, and the camera is handed its transform as lumpyMidPoint
		// further down.
		var midPoint = Child(lumpies, "MidPoint");
		midPoint.AddComponent<LumpyMidPoint>();

		// The seeker's walking, with its marker effect.
		var seekerNav = Child(root, "SeekerNav");
		// navToPoint is the receiver of SetDestination at the end of the tap chain on the drag
		// area.
		var navToPoint = seekerNav.AddComponent<LumpyNavToPoint>();
		seekerNav.AddComponent<NavToPointEffect>().prefab = StandIn.CreatePrefab("TapMarker");

		// The camera rig: it follows its target and is turned by dragging.
		var rig = Child(root, "CameraRig");
		var hideSeekCamera = rig.AddComponent<HideAndSeekCamera>();
		var cameraAnimator = rig.AddComponent<Animator>();
		cameraAnimator.runtimeAnimatorController = CameraController();
		// The rig carries match position, match world-axis rotation and a resetter; Rotator below
		// has its own resetter, and both resetters are handed to the camera together, rig first.
		var matchPosition = rig.AddComponent<MatchPositionWorld>();
		var matchRotation = rig.AddComponent<MatchRotationWorldAxis>();
		var rigResetter = rig.AddComponent<TransformResetter>();
		// The camera hangs off Rotator, so turning Rotator about its y axis swings the camera
		// round the rig's point while it keeps looking inward.
		var rotator = Child(rig, "Rotator");
		var rotatorResetter = rotator.AddComponent<TransformResetter>();
		var cameraObject = Child(rotator, "Main Camera");
		cameraObject.tag = "MainCamera";
		// From 30 up and 24 back, a 50 degree downward pitch meets y = 0 about 30 / tan 50 ≈ 25.2
		// ahead, so the view centres just past the Rotator's point, which is about 38 units from
		// the camera.
		cameraObject.transform.localPosition = new Vector3(0f, 30f, -24f);
		cameraObject.transform.localRotation = Quaternion.Euler(50f, 0f, 0f);
		var camera = cameraObject.AddComponent<Camera>();
		// A PhysicsRaycaster on the camera lets the EventSystem send pointer events to objects
		// with colliders, not only to UI graphics.
		cameraObject.AddComponent<PhysicsRaycaster>();

		var eventSystem = Child(root, "EventSystem");
		eventSystem.AddComponent<EventSystem>();
		// The Apple TV build points with the remote's cursor instead of the mouse or touch.
		if (tvOS) eventSystem.AddComponent<CursorStandaloneInputModule>();
		else eventSystem.AddComponent<StandaloneInputModule>();

		// The drag target: a full-screen graphic behind the world, which also takes taps on the ground.
		var worldCanvas = Child(root, "DragCanvas", typeof(RectTransform));
		var canvas = worldCanvas.AddComponent<Canvas>();
		// In screen-space-camera mode this camera draws the canvas at planeDistance; 500 units is
		// far beyond the rig's point at about 38 units.
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = camera;
		canvas.planeDistance = 500f;
		worldCanvas.AddComponent<GraphicRaycaster>();
		// With anchors from 0 to 1 and a zero size delta, DragArea fills the whole canvas.
		var dragArea = Rect(worldCanvas, "DragArea", Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
		// An Image with alpha 0 draws nothing but is still a raycast target, so the area still
		// receives drags and taps.
		dragArea.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		var dragRotator = dragArea.AddComponent<DragRotateCamera>();
		var maxDistanceClick = dragArea.AddComponent<MaxDistanceClick>();
		var raycastPoint = dragArea.AddComponent<RaycastScreenPoint>();
		// RaycastScreenPoint is given the ground collider as its target, the same collider built
		// for the level above.
		raycastPoint.targetCollider = groundCollider;
		// The tap chain runs in order: MaxDistanceClick reports a tap to Raycast, and the world
		// point that Raycast reports becomes the destination given to LumpyNavToPoint.
		maxDistanceClick.onTapScreen.AddPersistentListener(raycastPoint, "Raycast");
		raycastPoint.onWorldPointHit.AddPersistentListener(navToPoint, "SetDestination");

		// The camera is handed every piece built above: both match components, Rotator, the drag
		// rotator, its animator, the character resetter and midpoint, and both transform
		// resetters.
		hideSeekCamera.matchTransform = matchPosition;
		hideSeekCamera.matchRotation = matchRotation;
		hideSeekCamera.rotator = rotator.transform;
		hideSeekCamera.dragRotator = dragRotator;
		hideSeekCamera.animator = cameraAnimator;
		hideSeekCamera.lumpyResetter = resetter;
		hideSeekCamera.lumpyMidPoint = midPoint.transform;
		hideSeekCamera.transformResetters = new[] { rigResetter, rotatorResetter };

		// The round: countdown, music, the end and the reset.
		var countdown = Child(root, "Countdown");
		countdown.AddComponent<Animator>().runtimeAnimatorController = CountdownController();
		countdown.AddComponent<AudioSource>();
		var countdownController = countdown.AddComponent<CountdownController>();
		// Three count clips of 0.8 seconds each, in the order count1, count2, count3.
		countdownController.countAudio = new List<AudioClip> { Sound("count1", 0.8f), Sound("count2", 0.8f), Sound("count3", 0.8f) };
		var music = Child(root, "Music");
		music.AddComponent<AudioSource>();
		var musicController = music.AddComponent<LumpyMusicController>();
		// With three characters this is four clips, music0 to music3, each 30 seconds long.
		musicController.clips = new AudioClip[characters.Length + 1];
		for (int i = 0; i < musicController.clips.Length; i++) musicController.clips[i] = Sound("music" + i, 30f);
		var rules = Child(root, "Rules");
		rules.AddComponent<EndGameHandler>();
		var resetActions = rules.AddComponent<ResetGameActions>();
		var lumpyActions = rules.AddComponent<LumpyActions>();
		var resetTrigger = rules.AddComponent<ResetTrigger>();
		// Persistent listeners fire in the order they were added, so onReset calls
		// LumpyActions.ResetAll before LumpyAnimatorResetter.ResetAll.
		resetTrigger.onReset.AddPersistentListener(lumpyActions, "ResetAll");
		resetTrigger.onReset.AddPersistentListener(resetter, "ResetAll");

		// The interface, on an overlay canvas, switched by game state.
		var ui = Child(root, "UI", typeof(RectTransform));
		ui.AddComponent<Canvas>();
		ui.AddComponent<GraphicRaycaster>();
		// ThemeSelect is the state whose panel holds the theme buttons and Play.
		ui.AddComponent<GameUIElementManager>().defaultState = GameUIElement.State.ThemeSelect;
		// The title hangs from the top centre: 600 by 120 with its centre 80 below the top edge,
		// so its own top edge sits 20 down.
		var title = Rect(ui, "Title", new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), new Vector2(600f, 120f), new Vector2(0f, -80f));
		title.AddComponent<Image>().raycastTarget = false;
		var titleColor = title.AddComponent<ImageColorSwitch>();
		titleColor.colors = new[] {
			new ImageColorSwitch.NamedColor { name = "summer", color = new Color(1f, 0.8f, 0.2f) },
			new ImageColorSwitch.NamedColor { name = "winter", color = new Color(0.6f, 0.8f, 1f) },
		};
		// Each StatePanel is tied to one state; the returned panels are kept only where later
		// lines add buttons, captions or triggers to them.
		var themePanel = StatePanel(ui, "ThemeSelectPanel", "Pick a theme, then Play", GameUIElement.State.ThemeSelect);
		StatePanel(ui, "CharacterSelectPanel", "Tap a Lumpy to be the seeker", GameUIElement.State.CharacterSelect);
		// The panel itself holds no Text, so the search, which includes inactive children, finds
		// its caption; onCountBegin then overwrites that caption.
		var countdownCaption = StatePanel(ui, "CountdownPanel", "The seeker is counting...", GameUIElement.State.Countdown).GetComponentInChildren<Text>(true);
		countdownController.onCountBegin.AddPersistentListener(countdownCaption, "set_text", "3... 2... 1...");
		var introPanel = StatePanel(ui, "IntroPanel", "Get ready", GameUIElement.State.Intro);
		StatePanel(ui, "MainGamePanel", "Find the others! Tap the ground to walk", GameUIElement.State.MainGame);
		var endPanel = StatePanel(ui, "EndGamePanel", "Everyone was found!", GameUIElement.State.EndGame);
		string[] themeNames = { "summer", "winter" };
		for (int i = 0; i < themeNames.Length; i++)
		{
			// The two theme buttons sit at x = -220 and 0 and Play at 220; at 200 wide each, that
			// leaves 20 between neighbours.
			var button = ButtonUI(themePanel, themeNames[i] + "Button", themeNames[i], new Vector2(-220f + i * 220f, 0f));
			// A theme button's click goes to ThemeButtonAnimator.OnClick, which is given the theme
			// name and ThemeActions; Play alone calls ConfirmTheme directly.
			var animator = button.gameObject.AddComponent<ThemeButtonAnimator>();
			animator.themeActions = themeActions;
			animator.themeName = themeNames[i];
			button.onClick.AddPersistentListener(animator, "OnClick");
		}
		var play = ButtonUI(themePanel, "PlayButton", "Play", new Vector2(220f, 0f));
		play.onClick.AddPersistentListener(themeActions, "ConfirmTheme");
		// SearchStatus sits on the UI canvas outside every panel and starts empty;
		// GameStateTrigger writes "Searching" while the state is MainGame and clears it otherwise.
		var hint = Text(ui, "SearchStatus", "", new Vector2(0f, -300f));
		var searchTrigger = hint.gameObject.AddComponent<GameStateTrigger>();
		searchTrigger.enableInStates = new List<GameUIElement.State> { GameUIElement.State.MainGame };
		searchTrigger.OnMatch.AddPersistentListener(hint, "set_text", "Searching");
		searchTrigger.OnNotMatch.AddPersistentListener(hint, "set_text", "");
		var results = Text(endPanel, "Results", "", new Vector2(0f, -60f));
		// HideSeekResults gets the same Text it sits on, and the end trigger calls its
		// UpdateLastSearchTime when the game ends.
		results.gameObject.AddComponent<HideSeekResults>().text = results;
		var endTrigger = results.gameObject.AddComponent<EndGameTrigger>();
		endTrigger.onGameDidEnd.AddPersistentListener(results.GetComponent<HideSeekResults>(), "UpdateLastSearchTime");
		var replay = ButtonUI(endPanel, "ReplayButton", "Replay", new Vector2(0f, -160f));
		// Replay's listeners run in the order added: ResetGame first, then RemoveFromStack on the
		// back trigger.
		replay.onClick.AddPersistentListener(resetActions, "ResetGame");
		// The back button replays too; the Replay button takes that back entry off the stack.
		var endBack = endPanel.AddComponent<AndroidBackTrigger>();
		endBack.backActions.AddPersistentListener(resetActions, "ResetGame");
		replay.onClick.AddPersistentListener(endBack, "RemoveFromStack");

		// changeOnEnable is set on both theme triggers; the one on Themes feeds all four switches,
		// the one on the theme panel only the ambient colours.
		var themeTrigger = themes.AddComponent<ThemeTrigger>();
		themeTrigger.changeOnEnable = true;
		themeTrigger.onThemeChanged.AddPersistentListener(ambient, "SetColor");
		themeTrigger.onThemeChanged.AddPersistentListener(lightSwitch, "SetColor");
		themeTrigger.onThemeChanged.AddPersistentListener(titleColor, "SetColor");
		// The prop switch takes the same theme name as the colour switches, but through
		// SetGroupActive.
		themeTrigger.onThemeChanged.AddPersistentListener(propSwitch, "SetGroupActive");
		// Back at theme select, the sky takes the theme's colour again after the end's party colours.
		var themeSelectSky = themePanel.AddComponent<ThemeTrigger>();
		themeSelectSky.changeOnEnable = true;
		themeSelectSky.onThemeChanged.AddPersistentListener(ambient, "SetColor");

		// Extras runs while the root is still inactive, so whatever it adds is also wired before
		// anything wakes.
		Extras(root, level, ui, introPanel, endPanel, cameraObject, worldCanvas.GetComponent<GraphicRaycaster>(), resetActions, themePanel);

		root.SetActive(true);
	}

	/// <summary>
	/// Each character is named "Lumpy" plus its name, stands on LumpyLayer at the given position,
	/// stops its agent 0.5 short of a destination, and holds a body sphere of radius 2 centred 1
	/// up, disabled at start.
	/// </summary>
	static Lumpy NewLumpy(GameObject parent, string characterName, Vector3 position, RuntimeAnimatorController controller, Material[] ringMaterials)
	{
		var go = Child(parent, "Lumpy" + characterName);
		go.layer = LumpyLayer;
		go.transform.position = position;
		var agent = go.AddComponent<NavMeshAgent>();
		agent.stoppingDistance = 0.5f;
		go.AddComponent<Animator>().runtimeAnimatorController = controller;
		var body = go.AddComponent<SphereCollider>();
		body.radius = 2f;
		body.center = new Vector3(0f, 1f, 0f);
		body.enabled = false;
		var lumpy = go.AddComponent<Lumpy>();
		lumpy.characterName = characterName;
		lumpy.bodyCollider = body;
		lumpy.followTransform = Child(go, "Follow").transform;
		lumpy.searchRing = Child(go, "SearchRing");
		// The search ring begins hidden; SearchRing then sets it up with the two materials.
		lumpy.searchRing.SetActive(false);
		SearchRing(lumpy, ringMaterials);
		go.AddComponent<LumpyAnimatorController>();
		go.AddComponent<LumpyNavToRandomPoint>().playOnStart = false;
		return lumpy;
	}

	/// <summary>The characters' animator: select, hide or count, search, be found, follow, dance.</summary>
	static RuntimeAnimatorController LumpyController()
	{
		// Traced from Idle: ChoiceStart leads to CharacterSelect; from there ChosenOne leads to
		// EyesClosed and then Search once Searching is true, while ChoiceMade without ChosenOne
		// leads to RunToHide, then Found on WasFound and Follow after Found's exit time.
		var c = new RuntimeAnimatorController { name = "Lumpy" };
		foreach (var name in new[] { "Hiding", "ChosenOne", "ChoiceMade", "Searching", "SeeOrBeSeen", "FoundSomeone", "Dance" })
			c.AddParameter(name, AnimatorControllerParameterType.Bool);
		foreach (var name in new[] { "WasFound", "Reset", "ChoiceStart" })
			c.AddParameter(name, AnimatorControllerParameterType.Trigger);
		c.AddParameter("Speed", AnimatorControllerParameterType.Float);
		var layer = c.layers[0];
		var idle = State(layer, "Idle", 2f, true, false, false);
		var select = State(layer, "CharacterSelect", 2f, true, false, true);
		var run = State(layer, "RunToHide", 1f, true, true, false);
		// EyesClosed is built without the State helper, so it carries LumpyEyesClosedBehaviour and
		// no LumpyIdleBehaviour.
		var eyesClosed = layer.AddState("EyesClosed", Motion("EyesClosed", 1f));
		eyesClosed.AddStateMachineBehaviour<LumpyEyesClosedBehaviour>();
		var search = State(layer, "Search", 1f, true, true, false);
		var found = State(layer, "Found", 1f, false, false, false);
		var follow = State(layer, "Follow", 1f, true, true, false);
		var dance = State(layer, "Dance", 1f, true, false, false);
		layer.defaultState = idle;
		Voice(select, "Hello");
		Voice(run, "Giggle");
		Voice(found, "Found");
		Voice(dance, "Cheer");
		// Idle, Search and Follow get the "Quiet" voice, four other states get their own line, and
		// EyesClosed gets none.
		foreach (var quiet in new[] { idle, search, follow })
			Voice(quiet, "Quiet");
		idle.AddTransition(select).AddCondition(AnimatorConditionMode.If, 0f, "ChoiceStart");
		select.AddTransition(eyesClosed).AddCondition(AnimatorConditionMode.If, 0f, "ChosenOne");
		var hide = select.AddTransition(run);
		hide.AddCondition(AnimatorConditionMode.If, 0f, "ChoiceMade");
		hide.AddCondition(AnimatorConditionMode.IfNot, 0f, "ChosenOne");
		eyesClosed.AddTransition(search).AddCondition(AnimatorConditionMode.If, 0f, "Searching");
		run.AddTransition(found).AddCondition(AnimatorConditionMode.If, 0f, "WasFound");
		var followOn = found.AddTransition(follow);
		followOn.hasExitTime = true;
		// Search and Follow both enter Dance while Dance is true, and clearing it sends Dance to
		// Follow, not back to Search.
		foreach (var from in new[] { search, follow })
			from.AddTransition(dance).AddCondition(AnimatorConditionMode.If, 0f, "Dance");
		dance.AddTransition(follow).AddCondition(AnimatorConditionMode.IfNot, 0f, "Dance");
		// Reset reaches Idle from any state; with canTransitionToSelf off, a Reset fired while
		// already in Idle does not restart it.
		var reset = layer.AddAnyStateTransition(idle);
		reset.AddCondition(AnimatorConditionMode.If, 0f, "Reset");
		reset.canTransitionToSelf = false;
		FeetLayer(c);
		return c;
	}

	/// <summary>
	/// Every state built here gets a clip of the given length and a LumpyIdleBehaviour; only
	/// RunToHide, Search and Follow pass canMove, and only CharacterSelect passes
	/// startCharacterSelect.
	/// </summary>
	static AnimatorState State(AnimatorControllerLayer layer, string name, float length, bool loop, bool canMove, bool startCharacterSelect)
	{
		var state = layer.AddState(name, Motion(name, length, loop));
		var idle = state.AddStateMachineBehaviour<LumpyIdleBehaviour>();
		idle.canMove = canMove;
		idle.startCharacterSelect = startCharacterSelect;
		return state;
	}

	/// <summary>The camera's animator: the title pan, whose end starts character select, then the game views.</summary>
	static RuntimeAnimatorController CameraController()
	{
		// Title waits for StartPan, TitlePan plays its 3 second clip and leaves by exit time for
		// CharacterSelectView, Default moves on to the game view, and the ZoomIn bool switches
		// between that view and the zoom.
		var c = new RuntimeAnimatorController { name = "HideAndSeekCamera" };
		foreach (var name in new[] { "StartPan", "Default", "Reset" })
			c.AddParameter(name, AnimatorControllerParameterType.Trigger);
		c.AddParameter("ZoomIn", AnimatorControllerParameterType.Bool);
		var layer = c.layers[0];
		var titleView = layer.AddState("Title", Motion("Title", 1f, true));
		var panClip = Motion("TitlePan", 3f);
		// The event's time equals the clip's length of 3, so TriggerCharSelectAnimation is called
		// as the pan finishes, around when exit time moves to CharacterSelectView.
		panClip.AddEvent(new AnimationEvent { time = 3f, functionName = "TriggerCharSelectAnimation" });
		var pan = layer.AddState("TitlePan", panClip);
		var select = layer.AddState("CharacterSelectView", Motion("CharacterSelectView", 1f, true));
		var gameView = layer.AddState("Default", Motion("Default", 1f, true));
		var zoom = layer.AddState("ZoomIn", Motion("ZoomIn", 1f, true));
		layer.defaultState = titleView;
		titleView.AddTransition(pan).AddCondition(AnimatorConditionMode.If, 0f, "StartPan");
		pan.AddTransition(select).hasExitTime = true;
		select.AddTransition(gameView).AddCondition(AnimatorConditionMode.If, 0f, "Default");
		gameView.AddTransition(zoom).AddCondition(AnimatorConditionMode.If, 0f, "ZoomIn");
		zoom.AddTransition(gameView).AddCondition(AnimatorConditionMode.IfNot, 0f, "ZoomIn");
		// Reset returns from any state to Title without restarting Title itself.
		var reset = layer.AddAnyStateTransition(titleView);
		reset.AddCondition(AnimatorConditionMode.If, 0f, "Reset");
		reset.canTransitionToSelf = false;
		return c;
	}

	/// <summary>The counting hands: they close, count and open again.</summary>
	static RuntimeAnimatorController CountdownController()
	{
		// The hands rest in Open Idle, CloseEyes holds them in Closed, OpenEyes plays the
		// half-second Opening once, and its exit time returns them to Open Idle; Reset returns to
		// Open Idle from anywhere else.
		var c = new RuntimeAnimatorController { name = "Countdown" };
		foreach (var name in new[] { "CloseEyes", "OpenEyes", "Reset" })
			c.AddParameter(name, AnimatorControllerParameterType.Trigger);
		var layer = c.layers[0];
		var open = layer.AddState("Open Idle", Motion("Open Idle", 1f, true));
		var closed = layer.AddState("Closed", Motion("Closed", 1f, true));
		var opening = layer.AddState("Opening", Motion("Opening", 0.5f));
		layer.defaultState = open;
		open.AddTransition(closed).AddCondition(AnimatorConditionMode.If, 0f, "CloseEyes");
		closed.AddTransition(opening).AddCondition(AnimatorConditionMode.If, 0f, "OpenEyes");
		opening.AddTransition(open).hasExitTime = true;
		var reset = layer.AddAnyStateTransition(open);
		reset.AddCondition(AnimatorConditionMode.If, 0f, "Reset");
		reset.canTransitionToSelf = false;
		return c;
	}

	/// <summary>
	/// Clips loop only when asked; TitlePan, Opening, EyesClosed and Found use the play-once
	/// default.
	/// </summary>
	static AnimationClip Motion(string name, float length, bool loop = false)
	{
		return new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
	}

	static AudioClip Sound(string name, float length)
	{
		// Mono at 44,100 samples a second and not streamed, so a length of 0.8 gives 35,280
		// samples and 30 gives 1,323,000.
		return AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);
	}

	/// <summary>
	/// The panel stretches over the whole canvas with its caption 200 above the centre, and the
	/// GameUIElement that lists it sits on a separate child of ui, so it is never inside the
	/// objects it switches.
	/// </summary>
	static GameObject StatePanel(GameObject ui, string name, string caption, GameUIElement.State state)
	{
		var panel = Rect(ui, name, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
		Text(panel, name + "Caption", caption, new Vector2(0f, 200f));
		var element = Child(ui, name + "Element").AddComponent<GameUIElement>();
		element.enableInStates = new List<GameUIElement.State> { state };
		element.objects = new[] { panel };
		return panel;
	}

	/// <summary>
	/// Buttons are 200 by 80, anchored at the parent's centre and offset by position; the label
	/// takes no raycasts, so clicks land on the Image.
	/// </summary>
	static Button ButtonUI(GameObject parent, string name, string caption, Vector2 position)
	{
		var go = Rect(parent, name, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(200f, 80f), position);
		go.AddComponent<Image>();
		var button = go.AddComponent<Button>();
		Text(go, name + "Label", caption, Vector2.zero).raycastTarget = false;
		return button;
	}

	/// <summary>
	/// Labels are 600 by 60 around the parent's centre plus position, and are never raycast
	/// targets, so they do not block the graphics under them.
	/// </summary>
	static Text Text(GameObject parent, string name, string text, Vector2 position)
	{
		var label = Rect(parent, name, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(600f, 60f), position).AddComponent<Text>();
		label.text = text;
		label.raycastTarget = false;
		return label;
	}

	/// <summary>
	/// When anchorMin and anchorMax differ, sizeDelta is added to the area between the anchors, so
	/// zero size with anchors 0 and 1 fills the parent; with equal anchors it is the full size.
	/// </summary>
	static GameObject Rect(GameObject parent, string name, Vector2 anchorMin, Vector2 anchorMax, Vector2 size, Vector2 position)
	{
		var go = Child(parent, name, typeof(RectTransform));
		var rect = (RectTransform)go.transform;
		rect.anchorMin = anchorMin;
		rect.anchorMax = anchorMax;
		rect.sizeDelta = size;
		rect.anchoredPosition = position;
		return go;
	}

	/// <summary>
	/// Passing typeof(RectTransform) makes the new object's transform a RectTransform; SetParent
	/// with false keeps local values, so the child starts at its parent's origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var go = new GameObject(name, components);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
