using System.Collections.Generic;
using Sylevik.UserInput;
using UnityEngine;
using Xunit;

public class GestureTests : GameTest
{
	readonly List<string> found = new List<string>();
	int stopped;
	GestureRecognizer recognizer;

	public GestureTests()
	{
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();

		// A drawing pad in front of the camera; it covers the middle of the screen.
		var pad = new GameObject("Pad");
		pad.SetActive(false);
		pad.transform.position = new Vector3(0f, 0f, 10f);
		pad.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 1f);
		recognizer = pad.AddComponent<GestureRecognizer>();
		recognizer.gestures = new[] {
			Template("swipe right", false, new[] { V(0, 0), V(1, 0) }),
			Template("V", true, new[] { V(0, 1), V(0.5f, 0), V(1, 1) }),
			Template("X", false, new[] { V(0, 0), V(1, 1) }, new[] { V(0, 1), V(1, 0) }),
		};
		pad.SetActive(true);
		recognizer.onGestureFound += g => found.Add(g.gesture.type);
		recognizer.onStoppedDrawing += () => stopped++;
	}

	static Vector2 V(float x, float y) { return new Vector2(x, y); }

	static Gesture Template(string type, bool reversable, params Vector2[][] strokes)
	{
		var g = ScriptableObject.CreateInstance<Gesture>();
		g.type = type;
		g.reversable = reversable;
		var cloud = new List<GesturePoint>();
		for (int s = 0; s < strokes.Length; s++)
			foreach (var p in strokes[s]) cloud.Add(new GesturePoint(p, s));
		g.cloud = cloud;
		return g;
	}

	/// <summary>Each stroke is a finger drawn through the points (in pixels), a frame for each; then the pause that ends the gesture.</summary>
	static void Draw(params Vector2[][] strokes)
	{
		foreach (var stroke in strokes)
		{
			for (int i = 0; i < stroke.Length; i++)
			{
				StandIn.SetTouches(new Touch { fingerId = 0, position = stroke[i], phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
				StandIn.Frame();
			}
			StandIn.SetTouches(new Touch { fingerId = 0, position = stroke[stroke.Length - 1], phase = TouchPhase.Ended });
			StandIn.Frame();
			StandIn.SetTouches();
			StandIn.Frame();
		}
		StandIn.Run(0.5f);
	}

	/// <summary>A straight stroke from a to b through n points.</summary>
	static Vector2[] Line(Vector2 a, Vector2 b, int n = 8)
	{
		var points = new Vector2[n];
		for (int i = 0; i < n; i++) points[i] = Vector2.Lerp(a, b, i / (n - 1f));
		return points;
	}

	static Vector2[] Join(params Vector2[][] parts)
	{
		var all = new List<Vector2>();
		foreach (var part in parts) all.AddRange(part);
		return all.ToArray();
	}

	[Fact]
	public void StrokesOnThePadAreRecognizedAsTheNearestTemplate()
	{
		Draw(Line(V(300, 420), V(700, 435)));
		// The V drawn from its right arm to its left; it may be drawn either way.
		Draw(Join(Line(V(650, 550), V(500, 250)), Line(V(500, 250), V(350, 550))));
		// The X as two strokes, the second begun before the pause ends.
		Draw(Line(V(300, 200), V(600, 500)), Line(V(300, 500), V(600, 200)));
		Assert.Equal(new[] { "swipe right", "V", "X" }, found);
	}

	[Fact]
	public void FarStrokesReversedOneWayGesturesAndTouchesOffThePadAreNotRecognized()
	{
		Draw(Join(Line(V(300, 300), V(700, 600), 4), Line(V(700, 600), V(320, 590), 4), Line(V(320, 590), V(690, 310), 4), Line(V(690, 310), V(400, 450), 4)));
		Draw(Line(V(700, 420), V(300, 420)));
		Assert.Equal(2, stopped);
		Assert.Empty(found);

		// A stroke begun off the pad is not drawn.
		Draw(Line(V(20, 20), V(700, 420)));
		Assert.Equal(2, stopped);
		Assert.Empty(found);
	}
}
