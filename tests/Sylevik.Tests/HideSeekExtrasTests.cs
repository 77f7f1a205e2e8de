/*
 * Runs the whole game from a fresh launch in each test and checks the features around the
 * hide-and-seek round. It does this by tapping objects, pressing buttons and keys, advancing time,
 * and reading back stats, the saved stats file, UI state, audio and the camera. Most tests start a
 * round through PlayToSearch, or through the PlayButton, a 4.5 s wait and a tap on a character.
 * SaveCollected seeds collection state by writing the stats file, and SavedStats checks it by
 * rereading that file from disk. The Apple TV tests relaunch on tvOS and move a cursor with remote
 * swipes and clicks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HideSeek;
using Sylevik.Core;
using Sylevik.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rest of the game in the example's scene: collectibles, hints, tutorials, voices, looks, and the
/// Apple TV and Android parts.
/// </summary>
public class HideSeekExtrasTests : HideSeekTest
{
	/// <summary>
	/// Launch runs on top of the fresh engine that GameTest sets up, so each test starts from a
	/// launched game. Tests that need another launch, such as after saving, call Launch again.
	/// </summary>
	public HideSeekExtrasTests()
	{
		Launch();
	}

	static GameObject Find(string name) { return GameObject.Find(name); }
	static HideSeekStats Stats { get { return Locator.Get<HideSeekStats>(); } }
	/// <summary>
	/// This is the SlideRectTransform that the collectibles toggle button drives. Its onScreen
	/// value runs from 0 when hidden to 1 when fully shown, as the tests below read it.
	/// </summary>
	static SlideRectTransform Panel { get { return Object.FindObjectOfType<HideSeekCollectibleManager>().toggleButton.rect; } }

	/// <summary>Saves the stats file with the given collectibles found, as an earlier launch would have.</summary>
	void SaveCollected(int count)
	{
		// Counts one each of the first count collectible types by casting 0 to count - 1 to
		// CollectibleType, then saves. With 3 the panel later reads 3/26.
		for (int i = 0; i < count; i++) Stats.IncrementCollectibleCount(((CollectibleType)i).ToString());
		Locator.Get<HideSeekStatsFile>().Save();
	}

	static HideSeekStats SavedStats()
	{
		var saved = new HideSeekStats();
		// A fresh HideSeekStats filled from hideseek_stats.dat reflects only what was saved, not
		// the live Stats in memory.
		Sylevik.SaveData.SaveDataUtils.Load("hideseek_stats.dat", saved);
		return saved;
	}

	[Fact]
	public void TappingACollectibleDuringTheSearchCollectsItOnce()
	{
		Tap("PlayButton");
		StandIn.Run(4.5f);
		// At 4.5 s no seeker has been chosen, so tapping the ball collects nothing.
		Tap("ball");
		Assert.Equal(0, Stats.GetCollectibleCount("ball"));

		Tap("lumpy_Red");
		StandIn.Run(11f);
		var ball = Find("ball");
		Tap("ball");
		// This reads the saved file, which shows that collecting writes the stats to disk at once.
		Assert.Equal(1, SavedStats().GetCollectibleCount("ball"));
		Assert.Equal("ballPopupIcon(Clone)", Find("CollectiblePopup").transform.GetChild(0).name);
		Assert.True(Find("CollectiblePopup").GetComponent<AudioSource>().isPlaying);
		Assert.True(Find("CollectiblePopup").GetComponent<Animation>().IsPlaying("CollectiblePopup"));
		Assert.Null(Find("CollectiblesButton"));
		// The collected ball's collider is switched off, so the later tap on it leaves the count
		// at 1.
		Assert.False(ball.GetComponent<Collider>().enabled);
		var highlight = Find("CollectibleHighlight(Clone)");
		// The highlight sits one unit above the centre of the collider's bounds.
		Assert.Equal(ball.GetComponent<Collider>().bounds.center + Vector3.up, highlight.transform.position);
		Assert.Contains("DebugAnalyticsService: LogEvent(CollectibleFound) {\"collectible\":\"ball\"}", Lines);

		// While the popup shows nothing else can be collected; once it is gone the button is back.
		Tap("bench");
		Assert.Equal(0, Stats.GetCollectibleCount("bench"));
		StandIn.Run(3f);
		Assert.Equal(0, Find("CollectiblePopup").transform.childCount);
		Assert.NotNull(Find("CollectiblesButton"));
		Tap("ball");
		Assert.Equal(1, SavedStats().GetCollectibleCount("ball"));
		StandIn.Run(3f);
		// After the popup has closed, a different collectible, the bench, can be collected.
		Tap("bench");
		Assert.Equal(1, Stats.GetCollectibleCount("bench"));
	}

	[Fact]
	public void TheLastCollectibleOpensThePanelWithHatsAndTheReward()
	{
		// With 25 of the 26 types saved, tapping the yardhoop completes the set and brings the
		// count to 26/26.
		SaveCollected(25);
		PlayToSearch("Red");
		// Hats stay hidden until every collectible is found.
		Assert.All(Lumpy.all, l => Assert.False(l.GetComponentInChildren<Hat>().GetComponent<Renderer>().enabled));
		Tap("yardhoop");
		Assert.True(Panel.gameObject.activeSelf);
		StandIn.Run(1f);
		Assert.Equal(1f, Panel.onScreen);
		Assert.All(Lumpy.all, l => Assert.True(l.GetComponentInChildren<Hat>().GetComponent<Renderer>().enabled));
		Assert.NotNull(Find("RewardText"));
		Assert.Null(Find("KeepLookingText"));
		// A null material on an icon marks its collectible as found, so every icon shows as found
		// here.
		Assert.All(Object.FindObjectsOfType<HideSeekCollectibleIcon>(), i => Assert.Null(i.GetComponent<Image>().material));
		Assert.Equal("26/26", Text("CollectiblesCount"));
		Assert.Contains("DebugAnalyticsService: LogEvent(AllCollectiblesFound) ", Lines);

		// The hats option takes them off again.
		Tap("HatsToggle");
		Assert.All(Lumpy.all, l => Assert.False(l.GetComponentInChildren<Hat>().GetComponent<Renderer>().enabled));
	}

	[Fact]
	public void EverythingCollectedShowsAtTheNextLaunch()
	{
		// The full set is saved before relaunching, so at start-up the hats are on and the panel
		// is not opened.
		SaveCollected(26);
		Launch();
		Assert.All(Lumpy.all, l => Assert.True(l.GetComponentInChildren<Hat>().GetComponent<Renderer>().enabled));
		Assert.Null(Find("CollectiblesPanel"));
	}

	[Fact]
	public void TheButtonSlidesThePanelInAndOut()
	{
		SaveCollected(3);
		Assert.Null(Find("CollectiblesPanel"));
		Tap("CollectiblesButton");
		StandIn.Run(0.5f);
		// The slide takes about a second. Half-way through it is between 0.3 and 0.7 on screen,
		// and at 1.1 s it is fully in with its anchored position at zero.
		Assert.InRange(Panel.onScreen, 0.3f, 0.7f);
		StandIn.Run(0.6f);
		Assert.Equal(1f, Panel.onScreen);
		Assert.Equal(Vector2.zero, ((RectTransform)Panel.transform).anchoredPosition);
		Assert.Equal("3/26", Text("CollectiblesCount"));
		// Only the icons of the three saved types lose their material.
		Assert.Equal(3, Object.FindObjectsOfType<HideSeekCollectibleIcon>().Count(i => i.GetComponent<Image>().material == null));
		Assert.NotNull(Find("KeepLookingText"));

		Tap("CollectiblesButton");
		StandIn.Run(1.1f);
		// After closing, the panel is off screen yet still active. GameObject.Find sees only
		// active objects, so the null 0.5 s later shows that it was switched off or removed.
		Assert.Equal(0f, Panel.onScreen);
		Assert.True(Panel.gameObject.activeSelf);
		StandIn.Run(0.5f);
		Assert.Null(Find("CollectiblesPanel"));
	}

	[Fact]
	public void TheHintArrowPointsAtTheNearestHiddenLumpyAndFades()
	{
		PlayToSearch("Red");
		var arrow = Object.FindObjectOfType<HideSeekHints>();
		var group = arrow.GetComponent<CanvasGroup>();
		// Nothing is shown through 18.5 s of searching. By 20 s the arrow points at the hiding
		// Lumpy nearest the seeker.
		StandIn.Run(18.5f);
		Assert.Equal(0f, group.alpha);
		StandIn.Run(1.5f);
		var seeker = Character("Red").transform.position;
		var nearest = Lumpy.all.Where(l => l.hiding).OrderBy(l => Vector3.Distance(l.transform.position, seeker)).First();
		Assert.Same(nearest, arrow.currentLumpy);
		Assert.Equal(1f, group.alpha);
		var face = nearest.GetComponent<LumpyAppearanceController>().currentSettings.hintFaceColor;
		Assert.Equal(face, arrow.lumpyColorIcon.color);
		// The hint icon is the face colour blended 65 percent of the way to white.
		Assert.Equal(Color.Lerp(face, Color.white, 0.65f), arrow.hintIcon.color);
		var viewport = Camera.main.WorldToViewportPoint(nearest.transform.position + Vector3.up);
		// The anchor is the viewport point one unit above the Lumpy, clamped to 0.1 to 0.9 on both
		// axes; a point at x 1.3 would put the arrow at x 0.9.
		var expected = new Vector2(Mathf.Clamp(viewport.x, 0.1f, 0.9f), Mathf.Clamp(viewport.y, 0.1f, 0.9f));
		Assert.InRange(Vector2.Distance(expected, ((RectTransform)arrow.transform).anchorMin), 0f, 0.01f);

		// 5.6 s later the hint has faded out and dropped its target.
		StandIn.Run(5.6f);
		Assert.Equal(0f, group.alpha);
		Assert.Null(arrow.currentLumpy);

		// The next hint comes sooner; finding its Lumpy hides it.
		StandIn.Run(15f);
		Assert.Same(nearest, arrow.currentLumpy);
		Tap(nearest.name);
		StandIn.Run(3f);
		// Once its Lumpy is found, the hint is hidden within 3 s.
		Assert.False(arrow.showing);
		Assert.Equal(0f, group.alpha);
	}

	[Fact]
	public void TheArrowStaysOnTheScreensEdgeAndHidesOnReset()
	{
		PlayToSearch("Green");
		var arrow = Object.FindObjectOfType<HideSeekHints>();
		// The seeker walks away from the others, who are then behind the camera.
		Character("Green").agent.SetDestination(new Vector3(8f, 0f, 32f));
		StandIn.Run(20f);
		Assert.True(arrow.showing);
		var viewport = Camera.main.WorldToViewportPoint(arrow.currentLumpy.transform.position + Vector3.up);
		var anchor = ((RectTransform)arrow.transform).anchorMin;
		// The target's point lies outside the 0.1 to 0.9 box, so the clamped anchor sits on one of
		// the box's edges.
		Assert.False(viewport.x > 0.1f && viewport.x < 0.9f && viewport.y > 0.1f && viewport.y < 0.9f);
		Assert.True(Mathf.Approximately(anchor.x, 0.1f) || Mathf.Approximately(anchor.x, 0.9f) || Mathf.Approximately(anchor.y, 0.1f) || Mathf.Approximately(anchor.y, 0.9f));

		// Resetting the game hides the arrow within a second.
		Object.FindObjectOfType<ResetGameActions>().ResetGame();
		StandIn.Run(1f);
		Assert.False(arrow.showing);
		Assert.Equal(0f, arrow.GetComponent<CanvasGroup>().alpha);
		// The tap tutorial, never shown, stops looking for the seeker's neighbours once there is no seeker.
		Assert.DoesNotContain(Lines, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void TutorialsLoopThenFadeAndAreNotShownAgain()
	{
		Tap("PlayButton");
		StandIn.Run(4.5f);
		Tap("lumpy_Green");
		StandIn.Run(10.5f);
		Assert.NotNull(Find("SwipeTutorial"));
		StandIn.Run(5.8f);
		Assert.NotNull(Find("SwipeTutorial"));
		StandIn.Run(1.5f);
		Assert.Null(Find("SwipeTutorial"));
		// The swipe tutorial is up 10.5 s after the choice and still up at 16.3 s. It is gone by
		// 17.8 s and has set the PlayerPrefs key swipe to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("swipe"));

		// The tap tutorial waits until the seeker comes near someone hiding.
		var seeker = Character("Green");
		// This precondition puts every hider more than 13.5 units from the seeker, so the tap
		// tutorial is not yet shown.
		Assert.All(Lumpy.all.Where(l => l.hiding), l => Assert.True(Vector3.Distance(l.transform.position, seeker.transform.position) > 13.5f));
		Assert.Null(Find("TapTutorial"));
		var hider = Lumpy.all.First(l => l.hiding);
		// Adds a Head child with a sphere collider to the hider. The seeker then walks half-way to
		// the hider, and two seconds later the tap tutorial shows.
		new GameObject("Head", typeof(SphereCollider)).transform.SetParent(hider.transform, false);
		seeker.agent.SetDestination(Vector3.Lerp(seeker.transform.position, hider.transform.position, 0.5f));
		StandIn.Run(2f);
		Assert.NotNull(Find("TapTutorial"));
		StandIn.Run(7.5f);
		Assert.Null(Find("TapTutorial"));
		// The tap tutorial is gone within 7.5 s and has set the tap key.
		Assert.Equal(1, PlayerPrefs.GetInt("tap"));

		// After the relaunch, the PlayerPrefs keys set above keep both tutorials from showing,
		// even with the seeker walking right to a hider.
		Launch();
		Tap("PlayButton");
		StandIn.Run(4.5f);
		Tap("lumpy_Red");
		StandIn.Run(11f);
		Character("Red").agent.SetDestination(Lumpy.all.First(l => l.hiding).transform.position);
		StandIn.Run(2f);
		Assert.Null(Find("SwipeTutorial"));
		Assert.Null(Find("TapTutorial"));
	}

	[Fact]
	public void EachLumpyTakesItsCharactersLooks()
	{
		// Each character brings its own values, so Blue, Green and Red differ in the checks below.
		var blue = Character("Blue");
		Assert.Equal(16f, blue.speed);
		Assert.Equal(1.2f, blue.agent.radius);
		Assert.Equal("LumpyBlue", blue.transform.Find("Body").GetComponent<Renderer>().material.name);
		Assert.Equal("LumpyBlue", blue.GetComponent<Animator>().runtimeAnimatorController.name);
		Assert.Equal("BlueVoice", blue.GetComponent<LumpyAudioStatePlayer>().states.name);
		Assert.Equal(1.3f, blue.GetComponent<LumpyFootstepController>().pitch);
		Assert.Equal(24f, Character("Green").speed);
		Assert.True(Character("Green").transform.Find("Antenna").gameObject.activeSelf);
		Assert.False(Character("Green").transform.Find("Bow").gameObject.activeSelf);
		Assert.True(Character("Red").transform.Find("Bow").gameObject.activeSelf);
		Assert.Equal(new Color(0.2f, 0.4f, 0.9f), blue.GetComponent<LumpyAppearanceController>().currentSettings.hintFaceColor);
	}

	[Fact]
	public void AnimatorStatesSpeakOnceOrOnRepeat()
	{
		Tap("PlayButton");
		StandIn.Run(4.5f);
		var voice = Character("Blue").GetComponent<LumpyAudioStatePlayer>();
		// Blue greets with Hello during the intro, and that clip has ended 1.5 s later.
		Assert.Equal("Hello", voice.state);
		Assert.True(voice.audioSource.isPlaying);
		StandIn.Run(1.5f);
		Assert.False(voice.audioSource.isPlaying);

		Tap("lumpy_Red");
		// Choosing Red as seeker moves Blue to Giggle, which does not start playing at once.
		Assert.Equal("Giggle", voice.state);
		Assert.False(voice.audioSource.isPlaying);
		var giggles = new List<float>();
		// A giggle starts on any frame where isPlaying turns from false to true. Three to six
		// starts spaced 4 to 7.6 s apart over about 20 s show that it repeats.
		for (float t = 0f; t < 20f; t += 1f / 30f)
		{
			var before = voice.audioSource.isPlaying;
			StandIn.Frame();
			if (!before && voice.audioSource.isPlaying) giggles.Add(Time.time);
		}
		Assert.StartsWith("blue_giggle", voice.audioSource.clip.name);
		Assert.InRange(giggles.Count, 3, 6);
		for (int i = 1; i < giggles.Count; i++) Assert.InRange(giggles[i] - giggles[i - 1], 4f, 7.6f);

		// Once found and following, it is quiet.
		Tap("lumpy_Blue");
		StandIn.Run(3f);
		// Once Blue is found and following, its state is Quiet and no clip is playing 2 s later.
		Assert.Equal("Quiet", voice.state);
		StandIn.Run(2f);
		Assert.False(voice.audioSource.isPlaying);
	}

	[Fact]
	public void FootstepsFollowTheWalkNoCloserThanTheMinimumGap()
	{
		Tap("PlayButton");
		StandIn.Run(4.5f);
		var blue = Character("Blue").GetComponent<LumpyFootstepController>();
		var red = Character("Red").GetComponent<LumpyFootstepController>();
		Tap("lumpy_Green");
		var blueSteps = new List<float>();
		var redSteps = new List<float>();
		for (int i = 0; i < 90; i++)
		{
			// Zeroing volumeMultiplier.val before each frame means any positive value after the
			// frame marks a step taken during it.
			blue.volumeMultiplier.val = red.volumeMultiplier.val = 0f;
			StandIn.Frame();
			if (blue.volumeMultiplier.val > 0f) blueSteps.Add(Time.time);
			if (red.volumeMultiplier.val > 0f) redSteps.Add(Time.time);
		}
		Assert.True(blueSteps.Count > 3);
		Assert.True(redSteps.Count > 3);
		// Blue steps 0.15 to 0.25 s apart and Red 0.2 to 0.3 s apart.
		for (int i = 1; i < blueSteps.Count; i++) Assert.InRange(blueSteps[i] - blueSteps[i - 1], 0.15f, 0.25f);
		for (int i = 1; i < redSteps.Count; i++) Assert.InRange(redSteps[i] - redSteps[i - 1], 0.2f, 0.3f);
		// Green, just chosen as seeker, plays no footsteps over these frames.
		Assert.False(Character("Green").transform.Find("Feet").GetComponent<AudioSource>().isPlaying);
	}

	/// <summary>Swipes on the remote so that the menu cursor comes to the object's screen point.</summary>
	static void PointAt(GameObject target)
	{
		// The half-second wait lets an earlier cursor move settle. The swipe length is then solved
		// so that its ten steps add up to the distance to the target.
		StandIn.Run(0.5f);
		var move = StandIn.ScreenPointOf(target) - CursorStandaloneInputModule.cursorPosition;
		// Each of the swipe's ten steps moves the cursor by its delta times 0.3 + (|delta| - 0.01) * 0.7 / 600.
		float a = 0.7f / 6000f, b = 0.3f - 0.007f / 600f, length = (-b + Mathf.Sqrt(b * b + 4f * a * move.magnitude)) / (2f * a);
		var middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
		// The swipe starts at the screen's centre; only its direction and length matter.
		StandIn.Swipe(middle, middle + move.normalized * length);
		StandIn.Run(0.6f);
	}

	/// <summary>The remote's click: a press of the pointer, wherever the mouse would be.</summary>
	static void Click()
	{
		StandIn.Tap(Vector2.zero);
		StandIn.Run(0.1f);
	}

	[Fact]
	public void OnAppleTVTheRemotesSwipesMoveTheCursorThatPoints()
	{
		Launch(RuntimePlatform.tvOS);
		Assert.NotNull(Object.FindObjectOfType<CursorStandaloneInputModule>());
		// On tvOS the summer theme button starts selected, and pointing at PlayButton brings the
		// cursor within 20 px of it.
		Assert.Same(Find("summerButton"), EventSystem.current.currentSelectedGameObject);
		PointAt(Find("PlayButton"));
		Assert.InRange(Vector2.Distance(StandIn.ScreenPointOf(Find("PlayButton")), CursorStandaloneInputModule.cursorPosition), 0f, 20f);
		// The MenuCursor's UIDataSource exposes the cursor position both in pixels and divided by
		// the screen size.
		var data = Find("MenuCursor").GetComponent<UIDataSource>().data;
		Assert.Equal(CursorStandaloneInputModule.cursorPosition, (Vector2)data["position"]);
		Assert.Equal(CursorStandaloneInputModule.cursorPosition.x / Screen.width, ((Vector2)data["normalizedPosition"]).x, 3);
		Click();
		Assert.Equal(GameUIElement.State.Intro, GameUIElement.currentState);
		StandIn.Run(4.5f);
		PointAt(Find("lumpy_Green"));
		Click();
		// The same pointing and clicking also picks characters in the world.
		Assert.Same(Character("Green"), Lumpy.theChosenOne);
	}

	[Fact]
	public void OnAppleTVAMenuPressDuringTheCountdownDoesNotCutShortTheNextCharacterSelect()
	{
		Launch(RuntimePlatform.tvOS);
		// Menu is pressed 1 s into the countdown after Green is chosen, and a new round is then
		// started. That round must still be in CharacterSelectView 5 s later.
		Object.FindObjectOfType<ThemeActions>().ConfirmTheme();
		StandIn.Run(4.5f);
		Character("Green").OnSelected();
		StandIn.Run(1f);
		StandIn.PressButton("MenuButton");
		StandIn.Run(10f);
		Object.FindObjectOfType<ThemeActions>().ConfirmTheme();
		StandIn.Run(5f);
		Assert.True(Locator.Get<HideAndSeekCamera>().animator.GetCurrentAnimatorStateInfo(0).IsName("CharacterSelectView"));
	}

	[Fact]
	public void OnAppleTVSwipesPastTheScreensEdgeDoNotHoldTheCursorThere()
	{
		Launch(RuntimePlatform.tvOS);
		var middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
		// Three 1000 px swipes to the right pin the cursor at Screen.width. A 400 px swipe back is
		// ten 40 px steps of about 13.9 px each, some 139 px in all, so landing 100 to 200 px from
		// the edge shows that no position past the edge was kept.
		for (int i = 0; i < 3; i++)
		{
			StandIn.Swipe(middle, middle + new Vector2(1000f, 0f));
			StandIn.Run(0.6f);
		}
		Assert.Equal(Screen.width, CursorStandaloneInputModule.cursorPosition.x, 1);
		StandIn.Swipe(middle, middle - new Vector2(400f, 0f));
		StandIn.Run(0.6f);
		Assert.InRange(CursorStandaloneInputModule.cursorPosition.x, Screen.width - 200f, Screen.width - 100f);
	}

	[Fact]
	public void OnAppleTVTheClickSearchesWithTheRingUnlessTheMenuIsOpen()
	{
		Launch(RuntimePlatform.tvOS);
		var summer = Find("summerButton");
		Object.FindObjectOfType<ThemeActions>().ConfirmTheme();
		StandIn.Run(4.5f);
		Character("Green").OnSelected();
		StandIn.Run(11f);
		var seeker = Character("Green");
		// This precondition puts every hider more than 13.5 units from the seeker, so only
		// collectibles are in reach.
		Assert.All(Lumpy.all.Where(l => l.hiding), l => Assert.True(Vector3.Distance(l.transform.position, seeker.transform.position) > 13.5f));

		// Nobody hiding within reach: the nearest collectible in sight is collected once the ring has grown.
		var nearest = Object.FindObjectsOfType<HideSeekCollectible>().Select(c => c.GetComponent<Collider>())
			.Where(c => c.bounds.SqrDistance(seeker.transform.position) <= 144f)
			.OrderBy(c => (c.bounds.center - seeker.transform.position).sqrMagnitude).First().GetComponent<HideSeekCollectible>();
		// 144 is 12 squared, so nearest is the collectible whose bounds come within 12 units of
		// the seeker, taking the closest centre first. Submit starts the ring, and the collectible
		// is counted between 0.1 and 0.6 s after the press.
		StandIn.PressButton("Submit");
		StandIn.Run(0.1f);
		Assert.True(seeker.searchRing.activeSelf);
		Assert.Equal(0, Stats.GetCollectibleCount(nearest.collectibleType.ToString()));
		StandIn.Run(0.5f);
		Assert.Equal(1, Stats.GetCollectibleCount(nearest.collectibleType.ToString()));
		// Exactly one type has been collected, so the ring took only the nearest.
		Assert.Equal(1, Stats.collectibleCounts.Count(p => p.Value > 0));
		StandIn.Run(1f);
		// The ring is gone 1.6 s after the press.
		Assert.False(seeker.searchRing.activeSelf);

		// Once the popup is gone, the play button opens the collectibles menu, which takes the click; it closes the menu again.
		StandIn.Run(1.5f);
		StandIn.PressButton("PlayButton");
		StandIn.Run(1.2f);
		Assert.Equal(1f, Panel.onScreen);
		// The open menu selects HatsToggle, so Submit goes to the menu and no ring starts.
		Assert.Same(Find("HatsToggle"), EventSystem.current.currentSelectedGameObject);
		StandIn.PressButton("Submit");
		StandIn.Run(1f);
		Assert.False(seeker.searchRing.activeSelf);
		StandIn.PressButton("PlayButton");
		StandIn.Run(2f);
		Assert.Null(Find("CollectiblesPanel"));
		// Closing the menu hands the selection back to the summer button.
		Assert.Same(summer, EventSystem.current.currentSelectedGameObject);

		// Near someone hiding, with a body and a head to hit, the click finds them first.
		var hider = Lumpy.all.First(l => l.hiding);
		new GameObject("Head", typeof(SphereCollider)).transform.SetParent(hider.transform, false);
		seeker.agent.SetDestination(Vector3.Lerp(seeker.transform.position, hider.transform.position, 0.6f));
		StandIn.Run(3f);
		StandIn.PressButton("Submit");
		StandIn.Run(3f);
		// With the head collider and the seeker 60 percent of the way there, the click finds the
		// hider, who now follows, and nothing more is collected.
		Assert.False(hider.hiding);
		Assert.True(hider.following);
		Assert.Equal(1, Stats.collectibleCounts.Count(p => p.Value > 0));

		// The menu button raises its event: back to the menu.
		StandIn.PressButton("MenuButton");
		StandIn.Run(0.1f);
		Assert.Equal(GameUIElement.State.ThemeSelect, GameUIElement.currentState);
	}

	[Fact]
	public void BackClosesTheNewestPanelFirst()
	{
		PlayToSearch("Green");
		// ToArray takes a snapshot of the hiders, because finding one clears its hiding flag while
		// the loop runs.
		foreach (var lumpy in Lumpy.all.Where(l => l.hiding).ToArray())
		{
			Tap(lumpy.name);
			StandIn.Run(3f);
		}
		// With everyone found and 15 s passed, the round is at EndGame, and the panel is then
		// opened on top.
		StandIn.Run(15f);
		Tap("CollectiblesButton");
		StandIn.Run(1.1f);
		// Each Escape closes the newest layer: the panel first, then the end-game screen back to
		// ThemeSelect, and only then a quit request.
		StandIn.PressKey(KeyCode.Escape);
		StandIn.Run(2f);
		Assert.Null(Find("CollectiblesPanel"));
		Assert.Equal(GameUIElement.State.EndGame, GameUIElement.currentState);
		StandIn.PressKey(KeyCode.Escape);
		StandIn.Run(0.2f);
		Assert.Equal(GameUIElement.State.ThemeSelect, GameUIElement.currentState);
		Assert.False(StandIn.QuitRequested);
		StandIn.PressKey(KeyCode.Escape);
		StandIn.Run(0.2f);
		Assert.True(StandIn.QuitRequested);
	}

	[Fact]
	public void SmallPartsDecorateTheRound()
	{
		// A butterfly flits to random points of the meadow at random intervals.
		var butterfly = Find("Butterfly").transform;
		var meadow = Find("Meadow").GetComponent<BoxCollider>();
		var moves = new List<float>();
		var last = butterfly.position;
		// Each frame in which the butterfly's position changes counts as one move. In the meadow's
		// local space, measured from the collider's centre, the butterfly stays within 8, 1 and 4
		// units on x, y and z.
		for (int i = 0; i < 600; i++)
		{
			StandIn.Frame();
			if (butterfly.position == last) continue;
			moves.Add(Time.time);
			last = butterfly.position;
			var local = meadow.transform.InverseTransformPoint(last) - meadow.center;
			Assert.True(Mathf.Abs(local.x) <= 8f && Mathf.Abs(local.y) <= 1f && Mathf.Abs(local.z) <= 4f);
		}
		Assert.InRange(moves.Count, 3, 10);
		// There are 3 to 10 moves, spaced 2 to 5.1 s apart.
		for (int i = 1; i < moves.Count; i++) Assert.InRange(moves[i] - moves[i - 1], 2f, 5.1f);

		// Dots are added while the camera pans in.
		Tap("PlayButton");
		// One dot shows at the tap and three after a second.
		Assert.Equal(".", Text("IntroDots"));
		StandIn.Run(1f);
		Assert.Equal("...", Text("IntroDots"));

		// With the collectibles panel open, taps don't reach the world.
		StandIn.Run(3.5f);
		var raycaster = Camera.main.GetComponent<PhysicsRaycaster>();
		Tap("CollectiblesButton");
		// The open panel disables the camera's PhysicsRaycaster, so the tap on lumpy_Red chooses
		// nobody until the panel is toggled shut.
		Assert.False(raycaster.enabled);
		Tap("lumpy_Red");
		Assert.Null(Lumpy.theChosenOne);
		Tap("CollectiblesButton");
		Assert.True(raycaster.enabled);
		// After a 2 s wait with the panel shut, the same tap picks Red.
		StandIn.Run(2f);
		Tap("lumpy_Red");
		Assert.Same(Character("Red"), Lumpy.theChosenOne);

		// At the end the sky takes party colours, and back at the menu the theme's colour again.
		StandIn.Run(11f);
		foreach (var lumpy in Lumpy.all.Where(l => l.hiding).ToArray())
		{
			Tap(lumpy.name);
			StandIn.Run(3f);
		}
		var party = Camera.main.GetComponent<CameraColorRandomizer>();
		// At the end CameraColorRandomizer picks a currentColor from its colors list, and within
		// 0.5 s the background has moved closer to that colour.
		Assert.Contains(party.currentColor, party.colors);
		var before = Camera.main.backgroundColor;
		StandIn.Run(0.5f);
		Assert.True(Vector4.Distance(Camera.main.backgroundColor, party.currentColor) < Vector4.Distance(before, party.currentColor));
		StandIn.Run(15f);
		Tap("ReplayButton");
		// ReplayButton switches the randomizer off and restores the colour without a wait.
		Assert.False(party.enabled);
		Assert.Equal(new Color(0.5f, 0.8f, 1f), Camera.main.backgroundColor);
	}
}
