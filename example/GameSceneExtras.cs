// The rest of the hide-and-seek scene: collectibles with their popup, panel and rewards, hats, the hint
// arrow, the tutorials, each character's appearance, voice and footsteps, the search ring, the Android
// back entries, the small decorations, and the parts that only the Apple TV build holds.
using System.Collections.Generic;
using HideSeek;
using Sylevik.Core.Actions;
using Sylevik.Math;
using Sylevik.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class GameScene
{
	/// <summary>The characters' physics layer, which the tap tutorial looks for (its mask is 512).</summary>
	public const int LumpyLayer = 9;

	/// <summary>
	/// True only when Unity reports the tvOS player; Extras reads it to decide whether the Apple TV
	/// parts are built at all.
	/// </summary>
	static bool tvOS { get { return Application.platform == RuntimePlatform.tvOS; } }

	/// <summary>
	/// Builds the extras into the given objects in a fixed order and ends with the Apple TV parts.
	/// endPanel has to hold an EndGameTrigger, active or not, and on tvOS themePanel needs a direct
	/// child named summerButton. If either is absent, the lookup below returns null and the next
	/// member access throws.
	/// </summary>
	static void Extras(GameObject root, GameObject level, GameObject ui, GameObject introPanel, GameObject endPanel, GameObject cameraObject,
		GraphicRaycaster worldRaycaster, ResetGameActions resetActions, GameObject themePanel)
	{
		// Decorations: dots while the camera pans in, a butterfly that flits about, party colours at the end.
		var dots = Text(introPanel, "IntroDots", "", new Vector2(0f, 140f)).gameObject.AddComponent<LoadingText>();
		dots.interval = 0.4f;
		// The trigger is made with Intro as its only state, so the dots start only as the intro
		// begins. The listener names LoadingText's method as a string, and that string has to keep
		// matching the method.
		StateTrigger(ui, "IntroDotsTrigger", GameUIElement.State.Intro).OnMatch.AddPersistentListener(dots, "Run");
		var butterfly = Child(level, "Butterfly");
		var meadow = Child(level, "Meadow");
		// Placed in world space. With an unrotated, unscaled level, the 16 by 2 by 8 box below
		// spans x -8 to 8, y 1 to 3 and z 2 to 10.
		meadow.transform.position = new Vector3(0f, 2f, 6f);
		var meadowBox = meadow.AddComponent<BoxCollider>();
		meadowBox.size = new Vector3(16f, 2f, 8f);
		// Switched off, so the box takes no part in physics or raycasts and cannot catch a tap
		// meant for a character.
		meadowBox.enabled = false;
		var flit = butterfly.AddComponent<RandomizePosition>();
		// The point generator sits on the Meadow object, the same one that holds the box.
		flit.pointGenerator = meadow.AddComponent<RandomPointInBox>();
		var timer = butterfly.AddComponent<RandomIntervalTimer>();
		// Each wait is drawn between 2 and 5 seconds. Every time one runs out, Randomize moves the
		// butterfly to a new point.
		timer.interval = new RandomFloat(2f, 5f);
		timer.onEvent.AddPersistentListener(flit, "Randomize");
		var party = cameraObject.AddComponent<CameraColorRandomizer>();
		party.camera = cameraObject.GetComponent<Camera>();
		party.colors = new[] { new Color(1f, 0.5f, 0.7f), new Color(0.5f, 1f, 0.6f), new Color(0.6f, 0.6f, 1f), new Color(1f, 0.9f, 0.4f) };
		// Off until EndGame. The listeners below pick a colour and switch it on together, and
		// switch it off again when the state leaves EndGame.
		party.enabled = false;
		var partyTrigger = StateTrigger(ui, "PartyTrigger", GameUIElement.State.EndGame);
		// Added before the enabling listener, so a fresh colour is picked in the same event that
		// turns the randomizer on.
		partyTrigger.OnMatch.AddPersistentListener(party, "RandomizeColor");
		partyTrigger.OnMatch.AddPersistentListener(party, "set_enabled", true);
		partyTrigger.OnNotMatch.AddPersistentListener(party, "set_enabled", false);
		// Taps on the world go through the camera's raycaster only while the drag canvas takes input.
		cameraObject.AddComponent<MatchRaycasterEnabled>().targetRaycaster = worldRaycaster;

		// The collectibles, spread around the park between the hiding spots.
		var items = Child(level, "Collectibles");
		// One object per CollectibleType value from 0 up to TOTAL_COLLECTIBLES; TOTAL_COLLECTIBLES
		// itself gets no object.
		for (int i = 0; i < (int)CollectibleType.TOTAL_COLLECTIBLES; i++)
		{
			var type = (CollectibleType)i;
			var item = Child(items, type.ToString());
			// Rotating (0, 0, r) by the angle a puts each item at (r sin a, 0, r cos a). Here r is
			// 6 for even and 20 for odd indices, and a steps by 360/26, about 13.85 degrees,
			// starting from 7. Index 0 lands near (0.73, 0, 5.96) and index 1, at 20.85 degrees,
			// near (7.12, 0, 18.69). This step spreads 26 items once around the circle.
			item.transform.position = Quaternion.Euler(0f, 7f + i * 360f / 26f, 0f) * new Vector3(0f, 0f, i % 2 == 0 ? 6f : 20f);
			var box = item.AddComponent<BoxCollider>();
			box.size = new Vector3(1.5f, 1.5f, 1.5f);
			// Raising the centre by half the 1.5 height puts the box's bottom at the item's
			// origin, so the box reaches from y 0 to 1.5.
			box.center = new Vector3(0f, 0.75f, 0f);
			item.AddComponent<MeshRenderer>();
			// The type comes from the loop index, so each object matches the enum value its name
			// was taken from.
			item.AddComponent<HideSeekCollectible>().collectibleType = type;
		}

		// The hint arrow at the screen's edge, with the face of the Lumpy it points at.
		var arrow = Rect(ui, "HintArrow", new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(90f, 90f), Vector2.zero);
		// Hidden at first. PrintScreen reports the arrow only once this alpha is above zero.
		arrow.AddComponent<CanvasGroup>().alpha = 0f;
		// The arrow never blocks taps, visible or not, and neither Image below is a raycast target
		// either.
		arrow.GetComponent<CanvasGroup>().blocksRaycasts = false;
		var hints = arrow.AddComponent<HideSeekHints>();
		hints.hintsEnabled = true;
		hints.positionType = HideSeekHints.PositionType.Rectangle;
		hints.delayAfterDiscovery = 20f;
		hints.delayBetweenHints = 15f;
		hints.displayDuration = 5f;
		hints.hintIcon = arrow.AddComponent<Image>();
		hints.hintIcon.raycastTarget = false;
		// The 50 by 50 face sits centred inside the 90 by 90 arrow.
		hints.lumpyColorIcon = Rect(arrow, "HintFace", new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(50f, 50f), Vector2.zero).AddComponent<Image>();
		hints.lumpyColorIcon.raycastTarget = false;
		// The fader works on the CanvasGroup added to this same object above.
		hints.canvasFader = arrow.AddComponent<FadeCanvasGroup>();

		// The tutorials: swiping to look around when the search begins, tapping when the seeker comes near someone.
		var tutorial = Rect(ui, "Tutorial", Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
		var tutorials = tutorial.AddComponent<TutorialController>();
		// Tutorial gets the Apple TV animation names for its loop and fade states on every
		// platform, not only on tvOS.
		tutorials.swipeTutorial = Tutorial(tutorial, "SwipeTutorial", "Swipe to look around", "AppleTVSwipeTutorial", "AppleTVTutorialFadeOut");
		tutorials.tapTutorial = Tutorial(tutorial, "TapTutorial", "Tap a Lumpy when you see it", "AppleTVTapTutorial", "AppleTVTapTutorialFadeOut");
		// It looks for the seeker's neighbours only during the search.
		var tutorialTrigger = StateTrigger(ui, "TutorialTrigger", GameUIElement.State.MainGame);
		// The controller is switched on before PlaySwipeTutorial and StartLumpySearch run, because
		// the OnMatch listeners are added in that order. Leaving MainGame only switches it off.
		tutorialTrigger.OnMatch.AddPersistentListener(tutorials, "set_enabled", true);
		tutorialTrigger.OnNotMatch.AddPersistentListener(tutorials, "set_enabled", false);
		tutorialTrigger.OnMatch.AddPersistentListener(tutorials, "PlaySwipeTutorial");
		tutorialTrigger.OnMatch.AddPersistentListener(tutorials, "StartLumpySearch");

		// The collectibles button and the panel that it slides in, with the icons, the hats option and the reward.
		var panelButton = ButtonUI(ui, "CollectiblesButton", "Collectibles", Vector2.zero);
		var buttonRect = (RectTransform)panelButton.transform;
		buttonRect.anchorMin = buttonRect.anchorMax = Vector2.one;
		// Both anchors at (1, 1) pin the button to the top-right corner. The offset places its
		// centre 120 units left of that corner and 60 below it.
		buttonRect.anchoredPosition = new Vector2(-120f, -60f);
		var toggle = panelButton.gameObject.AddComponent<ToggleCollectiblesMenu>();
		toggle.showToggling = true;
		// Passes 1 to ToggleSlideRect. The Android back entry and the Apple TV play button make
		// the same call, so each of them opens and closes the panel alike.
		panelButton.onClick.AddPersistentListener(toggle, "ToggleSlideRect", 1f);
		var panel = Rect(ui, "CollectiblesPanel", new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(900f, 520f), Vector2.zero);
		panel.AddComponent<Image>();
		var slide = panel.AddComponent<SlideRectTransform>();
		slide.offScreenPosition = new Vector2(0f, -700f);
		// Links the button to the slider. PrintScreen later reads the slider's onScreen value
		// through the manager's toggleButton.
		toggle.rect = slide;
		// One greyscale material is shared by every frame and icon. PrintScreen counts an icon as
		// in colour only when its Image has no material, so this grey marks an icon that is not
		// yet in colour.
		var grey = Material("Greyscale", Color.white);
		for (int i = 0; i < (int)CollectibleType.TOTAL_COLLECTIBLES; i++)
		{
			// Nine frames to a row, 90 units apart: x = -360 + (i % 9) * 90 and y = 160 - (i / 9)
			// * 90. Index 0 sits at (-360, 160), index 9 starts the second row at (-360, 70), and
			// index 25 lands at (270, -20). The 80-unit frames stay inside the 900-wide panel.
			var frame = Rect(panel, ((CollectibleType)i) + "Frame", new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(80f, 80f),
				new Vector2(-360f + (i % 9) * 90f, 160f - (i / 9) * 90f));
			frame.AddComponent<Image>().material = grey;
			var icon = Rect(frame, ((CollectibleType)i) + "Icon", new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(64f, 64f), Vector2.zero);
			icon.AddComponent<Image>().material = grey;
			// The icon's type comes from the same index as its frame's name.
			icon.AddComponent<HideSeekCollectibleIcon>().collectibleType = (CollectibleType)i;
		}
		var count = Text(panel, "CollectiblesCount", "", new Vector2(0f, -130f));
		var countResults = count.gameObject.AddComponent<HideSeekResults>();
		countResults.text = count;
		// The total is recounted each time the menu opens, not when the panel is built.
		toggle.OnOpenMenu.AddPersistentListener(countResults, "UpdateTotalCollectibles");
		var hatsToggle = Rect(panel, "HatsToggle", new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(200f, 60f), new Vector2(-200f, -210f));
		hatsToggle.AddComponent<Image>();
		var hatsOption = hatsToggle.AddComponent<UnityEngine.UI.Toggle>();
		// Set before the listener is added, so switching it on here does not call SetHatsEnabled.
		hatsOption.isOn = true;
		Text(hatsToggle, "HatsToggleLabel", "Hats", Vector2.zero);
		// HatActions is created on the panel inline, as the listener's target.
		hatsOption.onValueChanged.AddPersistentListener(panel.AddComponent<HatActions>(), "SetHatsEnabled");
		var reward = panel.AddComponent<CollectiblesReward>();
		reward.checkOnEnable = true;
		reward.checkOnCollect = true;
		reward.objects = new[] { Text(panel, "RewardText", "You found them all! Hats for everyone", new Vector2(150f, -210f)).gameObject };
		// Both texts share the point (150, -210), to the right of the hats toggle at (-200, -210).
		reward.reverseObjects = new[] { Text(panel, "KeepLookingText", "Find them all to win hats", new Vector2(150f, -210f)).gameObject };
		// Android: the back button closes the panel while it is open.
		var panelBack = panel.AddComponent<AndroidBackTrigger>();
		// Not put on the back stack by itself. The menu's open and close events below add and
		// remove it, so back reaches the panel only between those two events.
		panelBack.autoAdd = false;
		panelBack.backActions.AddPersistentListener(toggle, "ToggleSlideRect", 1f);
		toggle.OnOpenMenu.AddPersistentListener(panelBack, "AddToStack");
		toggle.OnCloseMenu.AddPersistentListener(panelBack, "RemoveFromStack");
		// No tapping the world while the panel is open.
		toggle.OnOpenMenu.AddPersistentListener(worldRaycaster, "set_enabled", false);
		toggle.OnCloseMenu.AddPersistentListener(worldRaycaster, "set_enabled", true);
		var collected = Text(endPanel, "CollectedResults", "", new Vector2(0f, -100f));
		var collectedResults = collected.gameObject.AddComponent<HideSeekResults>();
		collectedResults.text = collected;
		// Searching inactive children too finds the EndGameTrigger even while it or a parent is
		// inactive. The end text is then refreshed when the game ends.
		endPanel.GetComponentInChildren<EndGameTrigger>(true).onGameDidEnd.AddPersistentListener(collectedResults, "UpdateTotalCollectibles");

		// The popup that shows a collected item, and what else happens on collecting.
		var popupObject = Rect(ui, "CollectiblePopup", new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(200f, 200f), new Vector2(0f, 120f));
		var popAnimation = popupObject.AddComponent<Animation>();
		popAnimation.playAutomatically = false;
		// Made legacy because the Animation component plays only legacy clips; with
		// playAutomatically off, it waits until played. The clip is named and timed at 0.5 seconds
		// but given no curves here.
		popAnimation.clip = new AnimationClip { name = "CollectiblePopup", length = 0.5f, legacy = true };
		popupObject.AddComponent<AudioSource>().clip = Sound("collect", 1f);
		var popup = popupObject.AddComponent<HideSeekCollectiblePopup>();
		popup.popupDisplayDuration = 2f;
		// Icons are added in enum order, so entry i of popup.collectibles belongs to
		// CollectibleType i.
		for (int i = 0; i < (int)CollectibleType.TOTAL_COLLECTIBLES; i++)
		{
			var iconPrefab = StandIn.CreatePrefab(((CollectibleType)i) + "PopupIcon");
			// Each icon's raycastTarget is off, so the popup does not take taps.
			iconPrefab.AddComponent<Image>().raycastTarget = false;
			popup.collectibles.Add(iconPrefab);
		}
		// The manager hangs under root, apart from the UI, and links the panel's toggle and the
		// popup.
		var manager = Child(root, "CollectibleManager");
		var collectibles = manager.AddComponent<HideSeekCollectibleManager>();
		collectibles.toggleButton = toggle;
		collectibles.popup = popup;
		var highlight = manager.AddComponent<CollectibleHighlight>();
		highlight.instantiatePrefab = manager.AddComponent<InstantiatePrefab>();
		highlight.instantiatePrefab.prefab = StandIn.CreatePrefab("CollectibleHighlight");
		// Highlights made from the prefab are parented to the manager object.
		highlight.instantiatePrefab.parent = manager.transform;

		// resetActions and themePanel are used only by this call, so on other platforms they go no
		// further.
		if (tvOS) AppleTV(root, ui, toggle, hatsToggle, resetActions, themePanel);
	}

	/// <summary>What the Apple TV build adds: the remote's cursor, its click on the search ring, its play and menu buttons, and the focus.</summary>
	static void AppleTV(GameObject root, GameObject ui, ToggleCollectiblesMenu toggle, GameObject hatsToggle, ResetGameActions resetActions, GameObject themePanel)
	{
		// Anchored at the bottom-left corner. Its Image takes no raycasts, so the cursor does not
		// cover what it points at.
		var cursor = Rect(ui, "MenuCursor", Vector2.zero, Vector2.zero, new Vector2(40f, 40f), Vector2.zero);
		cursor.AddComponent<Image>().raycastTarget = false;
		var cursorController = cursor.AddComponent<MenuCursorController>();
		// MenuCursorUI is handed the controller that sits on the same object.
		cursor.AddComponent<MenuCursorUI>().controller = cursorController;

		var remote = Child(root, "AppleTVRemote");
		var click = remote.AddComponent<tvOSClickController>();
		// A mask of -1 has every bit set, so the click tests objects on all layers.
		click.layerMask = -1;
		// Added to the CollectiblesButton object itself, the one that holds the toggle.
		var playButton = toggle.gameObject.AddComponent<tvOSCollectibleButton>();
		playButton.buttonPressed.AddPersistentListener(toggle, "ToggleSlideRect", 1f);
		// Transform.Find without a slash looks only among themePanel's direct children and returns
		// null when none matches, after which .gameObject throws.
		playButton.summerThemeButton = themePanel.transform.Find("summerButton").gameObject;
		playButton.hatsToggle = hatsToggle;
		// The play button hears the same open and close events as the back entry and the world
		// raycaster.
		toggle.OnOpenMenu.AddPersistentListener(playButton, "OnOpenMenu");
		toggle.OnCloseMenu.AddPersistentListener(playButton, "OnCloseMenu");
		// The remote's menu button resets the game through resetActions.
		remote.AddComponent<tvOSMenuButton>().menuPressed.AddPersistentListener(resetActions, "ResetGame");
		var focus = playButton.summerThemeButton.AddComponent<SetCurrentNavigation>();
		// The summer theme button takes navigation focus each time it is enabled. Its
		// ThemeButtonAnimator is looked up on it, and GetComponent gives null if it has none.
		focus.setOnEnable = true;
		focus.buttonAnimator = playButton.summerThemeButton.GetComponent<ThemeButtonAnimator>();
	}

	static GameStateTrigger StateTrigger(GameObject ui, string name, GameUIElement.State state)
	{
		// Each call creates a new child of ui with a trigger whose state list holds only the given
		// state. Callers wire its OnMatch and OnNotMatch.
		var trigger = Child(ui, name).AddComponent<GameStateTrigger>();
		trigger.enableInStates = new List<GameUIElement.State> { state };
		return trigger;
	}

	/// <summary>A tutorial caption whose animator loops its hint three times, fades, and then hides it for good.</summary>
	static GameObject Tutorial(GameObject parent, string name, string caption, string loopState, string fadeState)
	{
		// Stretched over the whole parent with zero offsets.
		var go = Rect(parent, name, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
		Text(go, name + "Caption", caption, new Vector2(0f, -200f));
		var c = new RuntimeAnimatorController { name = name };
		c.AddParameter("Loop", AnimatorControllerParameterType.Int);
		c.AddParameter("DoneLooping", AnimatorControllerParameterType.Trigger);
		var layer = c.layers[0];
		var loop = layer.AddState(loopState, Motion(loopState, 2f));
		var fade = layer.AddState(fadeState, Motion(fadeState, 1f));
		var done = layer.AddState("Done", Motion("Done", 1f, true));
		loop.AddStateMachineBehaviour<TutorialBehaviour>().loopTimes = 3;
		// The fade state gets the very same TutorialBehaviour instance, not a copy, so both states
		// share its loopTimes and any count it keeps.
		fade.behaviours.Add(loop.behaviours[0]);
		// Added before the self-transition, so it comes first in the loop state's transition list.
		// It needs the DoneLooping trigger, while the self-transition only waits for exit time.
		loop.AddTransition(fade).AddCondition(AnimatorConditionMode.If, 0f, "DoneLooping");
		loop.AddTransition(loop).hasExitTime = true;
		// Fade passes to Done on exit time alone, and Done has no transition out.
		fade.AddTransition(done).hasExitTime = true;
		go.AddComponent<Animator>().runtimeAnimatorController = c;
		// Returned inactive, so the caption stays hidden until something activates it.
		go.SetActive(false);
		return go;
	}

	/// <summary>The character's looks, voice and steps, keyed by character name as the Lumpy prefab holds them.</summary>
	static void Appearance(Lumpy lumpy, Dictionary<string, AnimatorOverrideController> overrides, Dictionary<string, LumpyAudioStates> voices)
	{
		var go = lumpy.gameObject;
		// This renderer is handed to the appearance controller below.
		var body = Child(go, "Body").AddComponent<MeshRenderer>();
		var bow = Child(go, "Bow");
		// Bow and antenna start inactive. Only the Red and Green settings list them, as
		// perCharacterObjects.
		bow.SetActive(false);
		var antenna = Child(go, "Antenna");
		antenna.SetActive(false);
		var hat = Child(go, "Hat");
		// Sits 2.5 units above the character's origin. PrintScreen reads this child's Renderer to
		// report a hat.
		hat.transform.localPosition = new Vector3(0f, 2.5f, 0f);
		hat.AddComponent<MeshRenderer>();
		hat.AddComponent<Hat>();

		var voice = Child(go, "Voice").AddComponent<AudioSource>();
		// PrintScreen reports a voice only while this AudioSource is playing.
		go.AddComponent<LumpyAudioStatePlayer>().audioSource = voice;
		var feet = go.AddComponent<LumpyFootstepController>();
		// Steps get their own AudioSource on a Feet child, separate from the voice, so both can
		// sound at once.
		feet.audioSource = Child(go, "Feet").AddComponent<AudioSource>();
		feet.footstepClip = Sound("step", 0.1f);
		feet.volumeMultiplier = new RandomFloat(0.8f, 1f);

		var appearance = go.AddComponent<LumpyAppearanceController>();
		appearance.renderer = body;
		// Blue lists no extra objects, so its perCharacterObjects is an empty array.
		appearance.settings = new[] {
			Settings("Red", 20f, 1.5f, 1f, new Color(0.9f, 0.2f, 0.2f), overrides, voices, bow),
			Settings("Blue", 16f, 1.2f, 1.3f, new Color(0.2f, 0.4f, 0.9f), overrides, voices),
			Settings("Green", 24f, 1.8f, 0.8f, new Color(0.3f, 0.8f, 0.3f), overrides, voices, antenna),
		};
	}

	static LumpyAppearanceController.CharacterSettings Settings(string name, float speed, float radius, float footstepPitch, Color color,
		Dictionary<string, AnimatorOverrideController> overrides, Dictionary<string, LumpyAudioStates> voices, params GameObject[] perCharacterObjects)
	{
		// Looks the name up in both dictionaries, whose indexers throw KeyNotFoundException for a
		// name they lack. Each name therefore has to be one that Overrides and Voices were built
		// with. Red, for example, gets a new material named LumpyRed, and its hint face takes the
		// same colour as its body.
		return new LumpyAppearanceController.CharacterSettings {
			name = name, speed = speed, radius = radius, footstepPitch = footstepPitch, material = Material("Lumpy" + name, color),
			controller = overrides[name], audioStates = voices[name], hintFaceColor = color, perCharacterObjects = perCharacterObjects
		};
	}

	/// <summary>Each character's override of the shared controller: its own dance, and Blue's quick little steps.</summary>
	static Dictionary<string, AnimatorOverrideController> Overrides(RuntimeAnimatorController controller)
	{
		// One override per name in characters, each wrapping the same shared controller.
		var result = new Dictionary<string, AnimatorOverrideController>();
		foreach (var name in characters)
		{
			var o = new AnimatorOverrideController { name = "Lumpy" + name, runtimeAnimatorController = controller };
			// Swaps in the character's own dance, for example RedDance for Red.
			o["Dance"] = Motion(name + "Dance", 1f, true);
			result[name] = o;
		}
		// Blue's walk lasts 0.3 s with Footstep events at 0, 0.1 and 0.2 carrying 0.6. The shared
		// Walk that FeetLayer builds lasts 0.5 s with steps at 0 and 0.25 carrying 0.8. Blue
		// therefore steps every 0.1 s instead of every 0.25 s.
		var quick = Motion("WalkQuick", 0.3f, true);
		for (int i = 0; i < 3; i++)
			quick.AddEvent(new AnimationEvent { time = i * 0.1f, functionName = "Footstep", floatParameter = 0.6f });
		// Blue has to be among characters, or this lookup throws.
		result["Blue"]["Walk"] = quick;
		return result;
	}

	/// <summary>A layer that walks while the character moves; its clip's events are the footsteps.</summary>
	static void FeetLayer(RuntimeAnimatorController c)
	{
		// Adds a second layer, named Feet, to the given controller.
		var layer = c.AddLayer("Feet");
		var still = layer.AddState("Still", Motion("Still", 1f, true));
		// Named Walk, the same key that Overrides replaces for Blue. Its two Footstep events fall
		// half a cycle apart.
		var walk = Motion("Walk", 0.5f, true);
		walk.AddEvent(new AnimationEvent { time = 0f, functionName = "Footstep", floatParameter = 0.8f });
		walk.AddEvent(new AnimationEvent { time = 0.25f, functionName = "Footstep", floatParameter = 0.8f });
		var walking = layer.AddState("Walk", walk);
		// Speed above 0.1 starts walking and Speed below 0.1 stops it. At exactly 0.1 neither
		// condition holds, so the layer stays in whichever state it is in.
		still.AddTransition(walking).AddCondition(AnimatorConditionMode.Greater, 0.1f, "Speed");
		walking.AddTransition(still).AddCondition(AnimatorConditionMode.Less, 0.1f, "Speed");
	}

	static void Voice(AnimatorState state, string audioState)
	{
		// Each call adds a new LumpyAudioBehaviour to the state, carrying only the audio state's
		// name.
		state.AddStateMachineBehaviour<LumpyAudioBehaviour>().audioState = audioState;
	}

	/// <summary>The characters' voices: hello when selectable, giggles while hiding, a shout when found, cheers while dancing.</summary>
	static Dictionary<string, LumpyAudioStates> Voices()
	{
		// One entry per character, keyed by the same names as Overrides.
		var result = new Dictionary<string, LumpyAudioStates>();
		foreach (var character in characters)
			result[character] = Voice(character);
		return result;
	}

	static LumpyAudioStates Voice(string character)
	{
		// Sound names are lower case: Red gives red_hello, red_giggle1 and so on.
		string c = character.ToLower();
		// The states live on a prefab named after the character, such as RedVoice.
		var states = StandIn.CreatePrefab(character + "Voice").AddComponent<LumpyAudioStates>();
		// Hello and Found are OneShot with no interval. Giggle repeats every 3 to 6 s after a
		// first wait of 1 to 2 s, and Cheer every 1 to 2 s. Quiet has no clips and zero delays.
		states.states = new[] {
			VoiceState("Hello", LumpyAudioState.Type.OneShot, new RandomFloat(0f, 0.5f), null, Sound(c + "_hello", 1f)),
			VoiceState("Giggle", LumpyAudioState.Type.Repeat, new RandomFloat(1f, 2f), new RandomFloat(3f, 6f), Sound(c + "_giggle1", 1f), Sound(c + "_giggle2", 1.5f)),
			VoiceState("Found", LumpyAudioState.Type.OneShot, new RandomFloat(0f, 0.2f), null, Sound(c + "_found", 1f)),
			VoiceState("Cheer", LumpyAudioState.Type.Repeat, new RandomFloat(0f, 0.5f), new RandomFloat(1f, 2f), Sound(c + "_cheer", 1f)),
			VoiceState("Quiet", LumpyAudioState.Type.Repeat, new RandomFloat(0f, 0f), null),
		};
		return states;
	}

	static LumpyAudioState VoiceState(string state, LumpyAudioState.Type type, RandomFloat initialDelay, RandomFloat repeatInterval, params AudioClip[] clips)
	{
		// Every state gets volume 0.8. A null repeat interval becomes RandomFloat(0, 0), so no
		// state carries null there.
		return new LumpyAudioState { state = state, type = type, volume = 0.8f, initialDelay = initialDelay, repeatInterval = repeatInterval ?? new RandomFloat(0f, 0f), clips = clips };
	}

	/// <summary>The search ring under the character: a projector that grows, searches and fades, tinted for the theme.</summary>
	static void SearchRing(Lumpy lumpy, Material[] materials)
	{
		// The ring object comes from the Lumpy. materials needs at least two entries: index 0 for
		// the default look and index 1 for winter.
		var ring = lumpy.searchRing;
		var projector = ring.AddComponent<Projector>();
		projector.material = materials[0];
		var searchRing = lumpy.gameObject.AddComponent<LumpySearchRing>();
		searchRing.projector = projector;
		searchRing.defaultMaterial = materials[0];
		searchRing.winterMaterial = materials[1];
		searchRing.ring = ring;
		// The default colour is read from the default material once, at build time.
		searchRing.defaultColor = materials[0].color;
		var fader = ring.AddComponent<ColorFader>();
		// Fades toward white at 0.6 alpha over half a second.
		fader.targetColor = new Color(1f, 1f, 1f, 0.6f);
		fader.fadeDuration = 0.5f;
		// Links the fader, the projector and the search ring component on the character.
		var tint = ring.AddComponent<ColorFaderProjector>();
		tint.projector = projector;
		tint.fader = fader;
		tint.searchRing = searchRing;
		var c = new RuntimeAnimatorController { name = "SearchRing" };
		var grow = Motion("SearchRingGrow", 1f);
		// In the 1 s grow clip, SearchArea fires halfway and FadeOut at 0.9 s. Unity sends
		// animation events to components on the ring object, where the Animator sits.
		grow.AddEvent(new AnimationEvent { time = 0.5f, functionName = "SearchArea" });
		grow.AddEvent(new AnimationEvent { time = 0.9f, functionName = "FadeOut" });
		var growing = c.layers[0].AddState("Grow", grow);
		// Grow hands over to the looping Shown clip on exit time.
		growing.AddTransition(c.layers[0].AddState("Shown", Motion("SearchRingShown", 1f, true))).hasExitTime = true;
		ring.AddComponent<Animator>().runtimeAnimatorController = c;
	}

	static Material Material(string name, Color color)
	{
		// Each call makes a new Material on the Standard shader, so materials are shared only
		// where a caller reuses one, as the grey icons do.
		return new Material(Shader.Find("Standard")) { name = name, color = color };
	}
}
