/*
 * Plays hide-and-seek rounds in the scene by tapping named objects and running the scene for set
 * numbers of seconds, then checks UI state, animator states, positions, analytics lines and saved
 * stats. The timings chain together. Tap itself runs 0.1 seconds. PlayToCharacterSelect adds 4.5
 * seconds after Play, and PlayToSearch adds 11 seconds after the seeker is tapped. Most tests
 * start from PlayToCharacterSelect or PlayToSearch, and tests that finish a round call FindAll to
 * tap every remaining hider.
 */
using System.Linq;
using HideSeek;
using Sylevik.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A round of hide and seek in the example's scene.
/// </summary>
public class HideSeekRoundTests : HideSeekTest
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test gets its own Launch and starts in
	/// theme select.
	/// </summary>
	public HideSeekRoundTests()
	{
		Launch();
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so this is false both for an inactive object
	/// and for a missing one.
	/// </summary>
	static bool Active(string name) { return GameObject.Find(name) != null; }
	static Animator CameraAnimator { get { return Locator.Get<HideAndSeekCamera>().animator; } }

	static void FindAll()
	{
		// ToArray fixes the set of hiders before the first tap, since each tap later clears that
		// lumpy's hiding flag.
		foreach (var lumpy in Lumpy.all.Where(l => l.hiding).ToArray())
		{
			Tap(lumpy.name);
			// Three seconds is more than the 2.5 seconds after which a tapped hider has stopped
			// hiding, so each find completes before the next tap.
			StandIn.Run(3f);
		}
	}

	[Fact]
	public void StatesSwitchTheirObjectsAndTriggers()
	{
		Assert.Equal(GameUIElement.State.ThemeSelect, GameUIElement.currentState);
		Assert.True(Active("ThemeSelectPanel"));
		Assert.False(Active("CharacterSelectPanel"));

		Tap("PlayButton");
		Assert.Equal(GameUIElement.State.Intro, GameUIElement.currentState);
		Assert.False(Active("ThemeSelectPanel"));
		// 4.5 seconds after Play, the pan to character select has finished.
		StandIn.Run(4.5f);
		Assert.True(Active("CharacterSelectPanel"));
		Tap("lumpy_Red");
		Assert.True(Active("CountdownPanel"));
		// The status text stays empty outside the search: during the countdown here and again
		// after the end.
		Assert.Equal("", Text("SearchStatus"));
		// 11 seconds after the seeker is tapped, the countdown is over and the search has begun.
		StandIn.Run(11f);
		Assert.True(Active("MainGamePanel"));
		Assert.Equal("Searching", Text("SearchStatus"));
		FindAll();
		Assert.True(Active("EndGamePanel"));
		Assert.Equal("", Text("SearchStatus"));
	}

	[Fact]
	public void ThemePreviewsThenPlayPansToCharacterSelect()
	{
		// A theme tap only previews the theme: lighting, colours and prop sets change while the
		// state stays ThemeSelect.
		Tap("winterButton");
		Assert.Equal("winter", Locator.Get<ThemeController>().theme);
		Assert.Equal(new Color(0.8f, 0.85f, 0.95f), RenderSettings.ambientSkyColor);
		Assert.Equal(new Color(0.75f, 0.8f, 0.9f), Camera.main.backgroundColor);
		Assert.Equal(new Color(0.7f, 0.8f, 1f), GameObject.Find("Sun").GetComponent<Light>().color);
		Assert.Equal(new Color(0.6f, 0.8f, 1f), GameObject.Find("Title").GetComponent<Image>().color);
		Assert.True(Active("WinterProps"));
		Assert.False(Active("SummerProps"));
		Assert.Equal(GameUIElement.State.ThemeSelect, GameUIElement.currentState);

		Tap("PlayButton");
		// Totals line up with PlayToCharacterSelect: 0.1 for the tap, plus 1.2 and 3.2, gives 4.5
		// seconds. Mid-pan, the body colliders are still off.
		StandIn.Run(1.2f);
		Assert.True(CameraAnimator.GetCurrentAnimatorStateInfo(0).IsName("TitlePan"));
		Assert.False(Character("Red").bodyCollider.enabled);
		StandIn.Run(3.2f);
		Assert.Equal(GameUIElement.State.CharacterSelect, GameUIElement.currentState);
		Assert.All(Lumpy.all, l => Assert.True(l.bodyCollider.enabled));
	}

	[Fact]
	public void TappedLumpyIsChosenAndTheOthersHide()
	{
		PlayToCharacterSelect();
		Tap("lumpy_Blue");
		Assert.Same(Character("Blue"), Lumpy.theChosenOne);
		Assert.Equal(GameUIElement.State.Countdown, GameUIElement.currentState);
		// Five seconds after the choice, every hider is within 1 unit of its spot, and the camera
		// rig is within 0.5 of the seeker's follow transform.
		StandIn.Run(5f);
		foreach (var hider in Lumpy.all.Where(l => l != Lumpy.theChosenOne))
		{
			Assert.True(hider.hiding);
			Assert.InRange(Vector3.Distance(hider.transform.position, hider.hidingSpot.position), 0f, 1f);
		}
		var rig = Locator.Get<HideAndSeekCamera>().transform;
		Assert.InRange(Vector3.Distance(rig.position, Character("Blue").followTransform.position), 0f, 0.5f);
	}

	[Fact]
	public void HidersAskedForADifficultyNoSpotHasStillHide()
	{
		// The difficulty settings go on every NavToRandomPoint before Play, so the hiders pick
		// their spots with them.
		foreach (var nav in Object.FindObjectsOfType<NavToRandomPoint>()) { nav.useDifficulty = true; nav.difficulty = 0.5f; }
		PlayToCharacterSelect();
		Tap("lumpy_Blue");
		StandIn.Run(5f);
		Assert.All(Lumpy.all.Where(l => l != Lumpy.theChosenOne), h => Assert.InRange(Vector3.Distance(h.transform.position, h.hidingSpot.position), 0f, 1f));
	}

	[Fact]
	public void ClosedEyesCountDownThenTheSearchBegins()
	{
		PlayToCharacterSelect();
		Tap("lumpy_Red");
		var countdown = GameObject.Find("Countdown").GetComponent<Animator>();
		// At 2.1 seconds after the tap the eyes are closed, the caption is shown and the countdown
		// sound plays.
		StandIn.Run(2f);
		Assert.True(countdown.GetCurrentAnimatorStateInfo(0).IsName("Closed"));
		Assert.Equal("3... 2... 1...", Text("CountdownPanelCaption"));
		Assert.True(GameObject.Find("Countdown").GetComponent<AudioSource>().isPlaying);
		// At 9.1 seconds the eyes have opened but the search has not started. It starts by 10.3
		// seconds, within PlayToSearch's 11.
		StandIn.Run(7f);
		Assert.False(Character("Red").searching);
		Assert.False(countdown.GetCurrentAnimatorStateInfo(0).IsName("Closed"));
		StandIn.Run(1.2f);
		Assert.True(Character("Red").searching);
		Assert.Equal(GameUIElement.State.MainGame, GameUIElement.currentState);
	}

	[Fact]
	public void GroundTapWalksTheSeekerButADragDoesNot()
	{
		PlayToSearch("Red");
		var agent = Character("Red").agent;
		var ground = new Vector2(Screen.width * 0.7f, Screen.height * 0.4f);
		var ray = Camera.main.ScreenPointToRay(ground);
		// Intersects the tap ray with the plane y = 0. For example, an origin at y = 10 with
		// direction y = -0.5 gives distance 20.
		var onGround = ray.GetPoint(-ray.origin.y / ray.direction.y);
		StandIn.Tap(ground);
		StandIn.Run(0.1f);
		Assert.InRange(Vector3.Distance(agent.destination, onGround), 0f, 0.01f);
		Assert.NotNull(GameObject.Find("TapMarker(Clone)"));

		// After five seconds of walking, a drag that starts at the same point and moves 60 pixels
		// right must leave the destination as it was.
		StandIn.Run(5f);
		var before = agent.destination;
		StandIn.Drag(ground, ground + new Vector2(60f, 0f));
		StandIn.Run(1f);
		Assert.Equal(before, agent.destination);
	}

	[Fact]
	public void DragTurnsTheRigWithInertiaAndItReturnsToRest()
	{
		PlayToCharacterSelect();
		var rotator = Locator.Get<HideAndSeekCamera>().rotator;
		// The drag starts high on the screen, at 80% of the height.
		var sky = new Vector2(Screen.width * 0.3f, Screen.height * 0.8f);
		StandIn.Drag(sky, sky + new Vector2(300f, 0f));
		StandIn.Run(0.4f);
		// DeltaAngle maps the angle into -180..180, so a yaw of 359 reads as -1. The one-digit
		// precision requires a visible turn.
		float turned = Mathf.DeltaAngle(0f, rotator.eulerAngles.y);
		Assert.NotEqual(0f, turned, 1);
		StandIn.Run(5f);
		// After five more seconds, the inertia has run out and the rig is back within 1 degree of
		// rest.
		Assert.InRange(Mathf.DeltaAngle(0f, rotator.eulerAngles.y), -1f, 1f);

		Tap("lumpy_Red");
		StandIn.Run(3f);
		var rig = Locator.Get<HideAndSeekCamera>().transform;
		Assert.InRange(Vector3.Distance(rig.position, Character("Red").followTransform.position), 0f, 0.5f);
	}

	[Fact]
	public void FoundLumpyJoinsTheLineAndTheCameraZoomsToIt()
	{
		PlayToSearch("Red");
		var hider = Lumpy.all.First(l => l.hiding);
		Tap(hider.name);
		// Right after the tap the hider is still hiding. It only switches to following the seeker
		// about 2.5 seconds later.
		Assert.True(hider.hiding);
		StandIn.Run(2.5f);
		Assert.False(hider.hiding);
		Assert.True(hider.following);
		Assert.Equal(new[] { hider }, Lumpy.congaLine);
		Assert.True(CameraAnimator.GetBool("ZoomIn"));
		Assert.Equal("music1", GameObject.Find("Music").GetComponent<AudioSource>().clip.name);
		// Six seconds later the zoom has ended and the hider has caught up to within
		// followMaxDistance plus 1 of the seeker.
		StandIn.Run(6f);
		Assert.False(CameraAnimator.GetBool("ZoomIn"));
		Assert.InRange(Vector3.Distance(hider.transform.position, Character("Red").transform.position), 0f, hider.followMaxDistance + 1f);
	}

	[Fact]
	public void LastFindEndsTheGameAndSavesItsStats()
	{
		PlayToSearch("Green");
		var handler = Object.FindObjectOfType<EndGameHandler>();
		bool willEnd = false, didEnd = false;
		handler.onGameWillEnd.AddListener(d => willEnd = true);
		handler.onGameDidEnd.AddListener(() => didEnd = true);
		foreach (var lumpy in Lumpy.all.Where(l => l.hiding).ToArray())
		{
			Tap(lumpy.name);
			// Each find waits 2.2 seconds here, less than FindAll's 3. Just after the last find,
			// willEnd has fired but didEnd has not.
			StandIn.Run(2.2f);
		}
		Assert.True(Lumpy.AllFound());
		StandIn.Run(0.1f);
		Assert.True(willEnd);
		Assert.Equal(GameUIElement.State.EndGame, GameUIElement.currentState);
		Assert.False(didEnd);
		var searchTime = Locator.Get<HideSeekStats>().lastSearchTime;
		// The recorded search time lies between 2 seconds and the seeker's own searching time.
		Assert.InRange(searchTime, 2f, Character("Green").timeSpentSearching);

		// After Restart the stats come back only by loading the file. One completed game makes
		// total and fastest equal, and Green has one count.
		Restart();
		var file = new GameObject("StatsFile").AddComponent<HideSeekStatsFile>();
		file.fileName = "hideseek_stats.dat";
		file.Load();
		Assert.Equal(1, file.data.totalGamesCompleted);
		Assert.Equal(searchTime, file.data.totalSearchTime);
		Assert.Equal(file.data.totalSearchTime, file.data.fastestSearchTime);
		Assert.Equal(1, file.data.chosenOneCounts["Green"]);
	}

	[Fact]
	public void ResultsShowTheSearchTimeWhenTheGameHasEnded()
	{
		PlayToSearch("Red");
		FindAll();
		// Results stay empty until the end sequence has run its 15 seconds.
		Assert.Equal("", Text("Results"));
		StandIn.Run(15f);
		var seconds = (int)Locator.Get<HideSeekStats>().lastSearchTime;
		// Whole seconds are shown as minutes:seconds. For example, 7.8 s is truncated to 7 and
		// gives "00:07".
		Assert.Equal(string.Format("00:{0:00}", seconds), Text("Results"));
	}

	[Fact]
	public void ReplayResetsTheRoundForAnother()
	{
		// Start positions are recorded before play, so the test can check that replay puts every
		// lumpy back within 0.01.
		var starts = Lumpy.all.ToDictionary(l => l, l => l.transform.position);
		PlayToSearch("Red");
		FindAll();
		StandIn.Run(15f);
		Tap("ReplayButton");
		StandIn.Run(0.5f);
		Assert.Null(Lumpy.theChosenOne);
		Assert.Empty(Lumpy.congaLine);
		Assert.Equal(GameUIElement.State.ThemeSelect, GameUIElement.currentState);
		Assert.True(Active("ThemeSelectPanel"));
		foreach (var lumpy in Lumpy.all)
		{
			Assert.InRange(Vector3.Distance(lumpy.transform.position, starts[lumpy]), 0f, 0.01f);
			Assert.False(lumpy.hiding || lumpy.following || lumpy.searching);
		}

		PlayToSearch("Blue");
		FindAll();
		Assert.Equal(GameUIElement.State.EndGame, GameUIElement.currentState);
		// The second finished round raises the completed count to 2.
		Assert.Equal(2, Locator.Get<HideSeekStats>().totalGamesCompleted);
	}

	[Fact]
	public void ChoosingFindingAndTheEndAreLogged()
	{
		PlayToSearch("Red");
		// The hider is picked before FindAll, because afterwards no lumpy is hiding.
		var hider = Lumpy.all.First(l => l.hiding);
		FindAll();
		// The expected BeginTimedEvent line ends with a space.
		Assert.Contains("DebugAnalyticsService: BeginTimedEvent(GamePlayed) ", Lines);
		Assert.Contains("DebugAnalyticsService: LogEvent(LumpyChosen) {\"characterName\":\"Red\"}", Lines);
		Assert.Contains(Lines, l => l.StartsWith("DebugAnalyticsService: LogEvent(LumpyFound) {\"characterName\":\"" + hider.characterName + "\",\"foundTime\":"));
		Assert.Contains(Lines, l => l.StartsWith("DebugAnalyticsService: EndTimedEvent(GamePlayed) {\"characterName\":\"Red\",\"searchTime\":") && l.EndsWith(",\"theme\":\"summer\"}"));
	}
}
