/*
 * Drives GameSketchPlayer through a small sketch graph and checks which node it is on after a
 * storyboard ends, after taps inside or outside point, rectangle and polygon regions, after named
 * interactions and after direct node triggers. It also checks StoryboardSequence on its own: frame
 * timing, looping and stepping. The static helpers build the pieces. Storyboard fills a sequence
 * from name and time pairs, Player hands a sketch to a player before it wakes, Link adds an
 * interaction, and TouchAt taps in unit screen coordinates. GameTest gives each test a cleared
 * engine, so each test sets up its own cameras, scenes and services.
 */
using System.Collections.Generic;
using System.Linq;
using GameSketchNamespace;
using Sylevik.Core;
using Sylevik.Scenes;
using Sylevik.UserInput;
using UnityEngine;
using Xunit;

public class GameSketchTests : GameTest
{
	/// <summary>
	/// Tagged MainCamera so that Camera.main finds it before any node brings its own camera.
	/// </summary>
	static GameObject MainCamera()
	{
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return cam;
	}

	static Texture2D Image(string name)
	{
		return new Texture2D(4, 4) { name = name };
	}

	/// <summary>
	/// imagesAndTimes alternates an image name and its display time in seconds, so it expects
	/// string and float pairs. For example, ("a", 1f, "b", 2f) gives two frames shown for one and
	/// two seconds.
	/// </summary>
	static StoryboardSequence Storyboard(GameObject go, bool loop, params object[] imagesAndTimes)
	{
		var seq = go.AddComponent<StoryboardSequence>();
		for (int i = 0; i < imagesAndTimes.Length; i += 2)
		{
			seq.images.Add(Image((string)imagesAndTimes[i]));
			seq.times.Add((float)imagesAndTimes[i + 1]);
		}
		seq.loop = loop;
		return seq;
	}

	/// <summary>
	/// The object starts inactive so that Unity holds back the player's Awake and OnEnable until
	/// SetActive(true), by which point gameSketch is already assigned.
	/// </summary>
	static GameSketchPlayer Player(GameSketch sketch)
	{
		var go = new GameObject("Game Sketch Player");
		go.SetActive(false);
		var player = go.AddComponent<GameSketchPlayer>();
		player.gameSketch = sketch;
		go.SetActive(true);
		return player;
	}

	static Interaction Link(GameSketchNode from, Interaction.Type type, GameSketchNode to)
	{
		var i = new Interaction { type = type, targetNode = to };
		from.interactions.Add(i);
		return i;
	}

	/// <summary>A finger put down and lifted at a point given in unit screen coordinates.</summary>
	static void TouchAt(float x, float y)
	{
		// x and y run from 0 to 1 and are scaled by Screen.width and Screen.height, so (0.5, 0.5)
		// is the screen's centre. A swipe from p to p is a press and lift in place, and the four
		// frames give it time to be handled before the caller asserts.
		var p = new Vector2(x * Screen.width, y * Screen.height);
		StandIn.Swipe(p, p, 1);
		for (int i = 0; i < 4; i++) StandIn.Frame();
	}

	static string TextureShown(GameObject go)
	{
		// Reads the name of the renderer's texture, which Image set to the frame's label.
		return go.GetComponent<MeshRenderer>().material.mainTexture.name;
	}

	[Fact]
	public void PlayerFollowsTapsAndNamedInteractionsThroughStoryUnitySceneAndVideoNodes()
	{
		var oldCamera = MainCamera();
		var managerObject = new GameObject("SceneManager");
		Locator.Provide(managerObject.AddComponent<SceneManager>());
		SceneTests.RegisterScene("Forest");

		var sequence = StandIn.CreatePrefab("Intro");
		Storyboard(sequence, false, "intro1", 1f, "intro2", 1f);
		var story = ScriptableObject.CreateInstance<GameSketchStoryScene>();
		story.sequence = sequence;
		var forest = ScriptableObject.CreateInstance<GameSketchUnityScene>();
		forest.sceneName = "Forest";
		var projector = StandIn.CreatePrefab("Projector");
		projector.AddComponent<VideoPlayer>();
		var video = ScriptableObject.CreateInstance<GameSketchVideoScene>();
		video.videoPlayer = projector;

		var sketch = ScriptableObject.CreateInstance<GameSketch>();
		var intro = sketch.CreateNode("Intro", Vector2.zero, story);
		var map = sketch.CreateNode("Map", Vector2.zero, forest);
		var film = sketch.CreateNode("Film", Vector2.zero, video);
		var end = sketch.CreateNode("End", Vector2.zero);
		var last = sketch.CreateNode("Last", Vector2.zero);
		sketch.startNode = intro;
		// SceneFinished is the interaction that carries the intro on to the map once its
		// storyboard ends, as the run below shows.
		intro.GetNamedInteraction("SceneFinished", true).targetNode = map;
		var point = Link(map, Interaction.Type.TapPoint, film);
		// A tap counts within 0.05 of (0.2, 0.8). So (0.3, 0.8), 0.1 away, misses, and (0.21,
		// 0.82), about 0.022 away, hits.
		point.tapPoint = new Vector2(0.2f, 0.8f);
		point.tapPointRadius = 0.05f;
		// The rectangle spans x 0.6 to 0.9 and y 0.1 to 0.3, so (0.65, 0.35) lies above it and
		// (0.65, 0.25) inside it.
		Link(film, Interaction.Type.TapRect, end).tapRect = new Rect(0.6f, 0.1f, 0.3f, 0.2f);
		// The triangle's long side is x + y = 0.6. (0.4, 0.4) lies in the 0.1 to 0.5 bounding box
		// but sums to 0.8, so it is outside; (0.15, 0.15) sums to 0.3 and is inside.
		Link(end, Interaction.Type.TapArea, last).tapPoly.AddRange(new[] { new Vector2(0.1f, 0.1f), new Vector2(0.5f, 0.1f), new Vector2(0.1f, 0.5f) });

		var player = Player(sketch);
		StandIn.Frame();
		Assert.Same(intro, player.node);
		// The story node's own StoryCamera takes over, and the original camera object is left
		// without its Camera component.
		Assert.Null(oldCamera.GetComponent<Camera>());
		var storyCamera = GameObject.Find("StoryCamera");
		Assert.Same(storyCamera.GetComponent<Camera>(), Camera.main);
		var shown = GameObject.Find("Intro(Clone)");
		Assert.Equal("intro1", TextureShown(shown));
		var quad = shown.GetComponent<MeshFilter>().mesh;
		Assert.Equal(4, quad.vertices.Length);
		Assert.All(quad.vertices, v => Assert.Equal(0.6f, v.z, 4));

		// The storyboard plays through and its end moves on to the map, which loads its scene.
		StandIn.Run(1.5f);
		// At 1.5 s the second one-second frame, intro2, is showing. At 2.5 s the storyboard has
		// ended and the player has followed SceneFinished to the map.
		Assert.Equal("intro2", TextureShown(shown));
		StandIn.Run(1f);
		Assert.Same(map, player.node);
		StandIn.Run(0.2f);
		// Unity's == treats destroyed objects as null, so this shows that the storyboard clone and
		// its camera are both gone 0.2 s after the change.
		Assert.True(shown == null && storyCamera == null);
		Assert.Single(Locator.Get<SceneManager>().GetScenes("Forest"));

		// A tap beside the point does nothing; on it, the film plays and the scene goes.
		TouchAt(0.3f, 0.8f);
		Assert.Same(map, player.node);
		TouchAt(0.21f, 0.82f);
		Assert.Same(film, player.node);
		// Moving to the film node leaves no active object named Forest.
		Assert.Null(GameObject.Find("Forest"));
		var videoCamera = GameObject.Find("VideoCamera").GetComponent<Camera>();
		// The projector clone's VideoPlayer renders through the camera that the video node
		// created.
		Assert.Same(videoCamera, GameObject.Find("Projector(Clone)").GetComponent<VideoPlayer>().screenMesh.camera);
		Assert.Contains("VideoPlayer: playing Projector(Clone) (no video output here)", Lines);

		TouchAt(0.65f, 0.35f);
		Assert.Same(film, player.node);
		TouchAt(0.65f, 0.25f);
		Assert.Same(end, player.node);
		// One more frame after the node change is needed before the video camera is destroyed.
		StandIn.Frame();
		Assert.True(videoCamera == null);

		// Inside the triangle's bounds but outside the triangle, then inside it.
		TouchAt(0.4f, 0.4f);
		Assert.Same(end, player.node);
		TouchAt(0.15f, 0.15f);
		Assert.Same(last, player.node);
	}

	[Fact]
	public void WithoutAStartNodeTheFirstPlaysAndAFingerHeldAcrossANodeChangeIsIgnored()
	{
		var sketch = ScriptableObject.CreateInstance<GameSketch>();
		var first = sketch.CreateNode("First", Vector2.zero);
		var second = sketch.CreateNode("Second", Vector2.zero);
		var third = sketch.CreateNode("Third", Vector2.zero);
		Link(first, Interaction.Type.Tap, second);
		Link(second, Interaction.Type.Tap, third);
		var player = Player(sketch);
		StandIn.Frame();
		// With startNode unset, the player falls back to the first node created and logs a
		// warning.
		Assert.Same(first, player.node);
		Assert.Contains("Warning: No starting node was set, using the first node", Lines);

		var p = new Vector2(500f, 400f);
		// The finger goes down while First is current, and Second is then triggered directly.
		// Lifting that same finger must not count as a Tap on Second, so the player stays there.
		StandIn.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Began });
		StandIn.Frame();
		GameSketchPlayer.TriggerNode(second);
		StandIn.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Stationary });
		StandIn.Frame();
		StandIn.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Ended });
		StandIn.Frame();
		StandIn.SetTouches();
		StandIn.Frame();
		Assert.Same(second, player.node);

		// A named interaction the node lacks leaves it where it is.
		GameSketchPlayer.TriggerInteraction("Skip");
		Assert.Same(second, player.node);
		Assert.Contains("Warning: Could not find named interaction on node 'Second (GameSketchNode)': Skip", Lines);
		// A fresh press and lift on Second follows its Tap link to Third.
		TouchAt(0.5f, 0.5f);
		Assert.Same(third, player.node);
	}

	[Fact]
	public void StoryboardShowsEachImageForItsTimeLoopsOrFinishesAndSteps()
	{
		MainCamera();
		var events = new List<string>();
		StoryboardSequence.OnLoop onLoop = s => events.Add("loop");
		StoryboardSequence.OnFinish onFinish = s => events.Add("finish");
		// onLoop and onFinish are static events, so the handlers are removed in finally; otherwise
		// they would keep firing in later tests.
		StoryboardSequence.onLoop += onLoop;
		StoryboardSequence.onFinish += onFinish;
		try
		{
			var go = new GameObject("Board");
			go.SetActive(false);
			var seq = Storyboard(go, true, "a", 1f, "b", 2f, "c", 1f);
			go.SetActive(true);
			var seen = new List<string>();
			// The times add up. At 0.5 s a shows (0 to 1 s), at 2.0 s b (1 to 3 s), at 3.5 s c (3
			// to 4 s), and at 4.5 s it wraps to a, firing onLoop once.
			foreach (var t in new[] { 0.5f, 1.5f, 1.5f, 1f })
			{
				StandIn.Run(t);
				seen.Add(TextureShown(go));
			}
			Assert.Equal(new[] { "a", "b", "c", "a" }, seen);
			Assert.Equal(new[] { "loop" }, events);

			// At 4.5 s the sequence is 0.5 s into its second pass. Another 4.5 s passes the end of
			// that pass at 8 s, and without loop it fires onFinish and holds the last image, c,
			// even after 2 s more.
			seq.loop = false;
			StandIn.Run(4.5f);
			Assert.Equal("c", TextureShown(go));
			Assert.Equal(new[] { "loop", "finish" }, events);
			StandIn.Run(2f);
			Assert.Equal("c", TextureShown(go));

			// GoToFrame, Prev and Next step directly and wrap at both ends: Prev from index 0 goes
			// to the last image, and Next from there goes back to the first. None of them raise
			// onLoop or onFinish.
			seq.GoToFrame(0);
			Assert.Equal("a", TextureShown(go));
			seq.Prev();
			Assert.Equal("c", TextureShown(go));
			seq.Next();
			Assert.Equal("a", TextureShown(go));
			Assert.Equal(new[] { "loop", "finish" }, events);

			// Times that don't pair with the images keep the sequence from running.
			var other = new GameObject("Other");
			other.SetActive(false);
			// Removing one time leaves two images with one time. The object is still inactive, so
			// the mismatch is already in place when the sequence wakes, and it then adds no
			// MeshRenderer and logs an error.
			var broken = Storyboard(other, false, "x", 1f, "y", 1f);
			broken.times.RemoveAt(1);
			other.SetActive(true);
			StandIn.Frame();
			Assert.Null(other.GetComponent<MeshRenderer>());
			Assert.Contains("Error: timing list does not match images list length", Lines);
		}
		finally
		{
			StoryboardSequence.onLoop -= onLoop;
			StoryboardSequence.onFinish -= onFinish;
		}
	}
}
