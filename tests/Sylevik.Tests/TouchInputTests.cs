/*
 * Tests touch input on an orthographic main camera that looks at the z = 0 plane, with touches fed
 * through StandIn. TouchHandler hands each new touch to its registered handlers in priority order
 * until one returns true. Collider handlers run only when their ray hits. The handler then raises
 * its began and per-touch events. FlickSlider follows drags on its collider, coasts after release,
 * snaps to ticks and moves to targets, crossing its seam when looping. TouchJoystick reports the
 * finger's offset from where it started.
 */
using System.Collections.Generic;
using Sylevik.UserInput;
using UnityEngine;
using Xunit;

public class TouchInputTests : GameTest
{
	/// <summary>
	/// Shared by the handler lambdas; xUnit builds a fresh instance for each test, so every test
	/// starts with an empty list.
	/// </summary>
	readonly List<string> calls = new List<string>();

	/// <summary>
	/// The camera sits at z = -10 with the MainCamera tag, so Camera.main and At map points in the
	/// z = 0 plane to screen points.
	/// </summary>
	public TouchInputTests()
	{
		var cam = new GameObject("Main Camera");
		cam.SetActive(false);
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>().orthographic = true;
		cam.SetActive(true);
	}

	/// <summary>The screen point of a world point in the plane z = 0.</summary>
	static Vector2 At(float x, float y)
	{
		return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) StandIn.Frame();
	}

	static Touch Finger(int id, Vector2 position, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = position, phase = phase };
	}

	static T Scene<T>(string name, Vector3 position, System.Action<T> setup = null) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		// The slider gets its 8 × 2 collider before the slider component is added, so it finds one
		// when it wakes. Centred at the origin, the collider covers x from -4 to 4 and y from -1
		// to 1.
		if (typeof(T) == typeof(FlickSlider)) go.AddComponent<BoxCollider>().size = new Vector3(8f, 2f, 1f);
		var c = go.AddComponent<T>();
		if (setup != null) setup(c);
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void TouchHandlerHandsEachNewTouchToItsHandlersByPriorityUntilOneClaimsIt()
	{
		Scene<BoxCollider2D>("Card", Vector3.zero, c => c.size = new Vector2(2f, 2f));
		Scene<BoxCollider>("Far", new Vector3(3f, 0f, 5f));
		Scene<BoxCollider>("Near", new Vector3(3f, 0f, 0f));
		TouchHandler.Create();
		TouchEventHandler began = t => calls.Add("began " + t.id);
		TouchHandler.onTouchBegan += began;
		TouchBeganHandler high = t => { calls.Add("high"); return false; };
		TouchBeganHandler low = t => { calls.Add("low"); return true; };
		TouchBeganCollider2DHandler card = (t, hit) => {
			calls.Add("2d " + hit.name);
			TouchHandler.SubscribeHandler(f => calls.Add(f.phase + " " + Mathf.RoundToInt(f.position.x)), t);
			return true;
		};
		TouchBeganRaycastHandler ray = (t, hit) => { calls.Add("ray " + hit.collider.name); return true; };
		// Priorities are high at 10, ray and card at the default, and low at -1. High returns
		// false so the chain goes on; the others claim the touch.
		TouchHandler.RegisterHandler(low, -1);
		TouchHandler.RegisterHandler(ray);
		TouchHandler.RegisterHandler(card);
		TouchHandler.RegisterHandler(high, 10);

		StandIn.Swipe(At(0f, 0f), At(0.5f, 0f), 1);
		StandIn.Run(0.2f);
		// The card claims the first touch, so low never runs, and onTouchBegan fires after the
		// chain. The subscription made inside the card handler then gets the Moved and Ended
		// phases; 550 is the screen x of world x 0.5.
		Assert.Equal(new[] { "high", "2d Card", "began 0", "Moved 550", "Ended 550" }, calls);

		calls.Clear();
		StandIn.SetTouches(Finger(1, At(3f, 0f), TouchPhase.Began), Finger(2, At(-5f, 4f), TouchPhase.Began));
		StandIn.Frame();
		// Finger 1 at x 3 is over both boxes, and the ray handler gets Near at z 0, nearer the
		// camera than Far at z 5. Finger 2 hits nothing, so the collider handlers are skipped and
		// low claims it.
		Assert.Equal(new[] { "high", "ray Near", "began 1", "high", "low", "began 2" }, calls);

		calls.Clear();
		TouchHandler.UnregisterHandler(ray);
		TouchHandler.UnregisterHandler(card);
		StandIn.SetTouches(Finger(3, At(3f, 0f), TouchPhase.Began));
		StandIn.Frame();
		// With only high and low left, the hit on Near goes unreported.
		Assert.Equal(new[] { "high", "low", "began 3" }, calls);

		// With no raycast handler left, the mask still holds the 2D handler's layer.
		calls.Clear();
		TouchHandler.RegisterHandler(card);
		TouchHandler.instance.UpdateLayerMask();
		StandIn.SetTouches(Finger(4, At(0f, 0f), TouchPhase.Began));
		StandIn.Frame();
		Assert.Equal(new[] { "high", "2d Card", "began 4" }, calls);
		TouchHandler.onTouchBegan -= began;
	}

	[Fact]
	public void SingleTouchModeFollowsOnlyTheFirstFingerAndForgetsTheOthers()
	{
		TouchHandler.Create();
		// In single-touch mode only the first finger is tracked while it is down.
		TouchHandler.instance.multitouchEnabled = false;
		TouchEventHandler seen = t => calls.Add(t.id + " " + t.phase + " from " + t.startPosition.x);
		TouchHandler.onTouchEvent += seen;

		StandIn.SetTouches(Finger(0, new Vector2(10f, 0f), TouchPhase.Began));
		StandIn.Frame();
		StandIn.SetTouches(Finger(1, new Vector2(20f, 0f), TouchPhase.Began), Finger(0, new Vector2(10f, 0f), TouchPhase.Stationary));
		StandIn.Frame();
		StandIn.SetTouches(Finger(1, new Vector2(20f, 0f), TouchPhase.Ended), Finger(0, new Vector2(10f, 0f), TouchPhase.Stationary));
		StandIn.Frame();
		StandIn.SetTouches(Finger(0, new Vector2(10f, 0f), TouchPhase.Ended));
		StandIn.Frame();
		StandIn.SetTouches(Finger(1, new Vector2(30f, 0f), TouchPhase.Began));
		StandIn.Frame();
		TouchHandler.onTouchEvent -= seen;

		// Finger 1, pressed while finger 0 is held, produces no events, not even its end. Once
		// finger 0 has ended, a new finger 1 at x 30 is followed.
		Assert.Equal(new[] { "0 Began from 10", "0 Stationary from 10", "0 Stationary from 10", "0 Ended from 10", "1 Began from 30" }, calls);
	}

	FlickSlider Slider(bool loop, int ticks)
	{
		return Scene<FlickSlider>("Slider", Vector3.zero, s => {
			s.loop = loop;
			s.ticks = ticks;
			s.snapToTicks = true;
		});
	}

	[Fact]
	public void FlickSliderFollowsADragCoastsAfterAFlickAndSnapsToATick()
	{
		// The five ticks sit at 0, 0.25, 0.5, 0.75 and 1.
		var slider = Slider(false, 5);
		var values = new List<float>();
		var ticks = new List<int>();
		int snaps = 0;
		slider.onValueChange += v => values.Add(v);
		slider.onTickChange += t => ticks.Add(t);
		slider.onWillSnap += t => snaps++;

		StandIn.Swipe(At(-3f, 0f), At(-3f, 0f) + new Vector2(256f, 0f), 8);
		// Eight swipe steps plus one frame, and the finger is still down.
		Frames(9);
		Assert.True(slider.IsDragging);
		Assert.Equal(0.25f, slider.Val, 4);
		// Value 0.25 is tick 1, reported once.
		Assert.Equal(new[] { 1 }, ticks);

		snaps = 0;
		StandIn.Frame();
		Assert.False(slider.IsDragging);
		StandIn.Run(0.2f);
		// After release the slider coasts past 0.35 without snapping yet.
		Assert.True(slider.Val > 0.35f);
		Assert.Equal(0, snaps);

		StandIn.Run(3f);
		// It comes to rest snapped on tick 2 at 0.5, and the last reported value is that tick.
		Assert.Equal(0.5f, slider.Val);
		Assert.Equal(2, slider.Tick);
		Assert.Equal(new[] { 1, 2 }, ticks);
		Assert.True(snaps > 0);
		Assert.Equal(0.5f, values[values.Count - 1]);

		// A drag off the slider's collider leaves it alone.
		StandIn.Swipe(At(-3f, 3f), At(3f, 3f), 4);
		StandIn.Run(0.3f);
		Assert.Equal(0.5f, slider.Val);
	}

	[Fact]
	public void FlickSliderMovedToAValueWhileCoastingStopsOnIt()
	{
		var slider = Scene<FlickSlider>("Slider", Vector3.zero);
		StandIn.Swipe(At(-3f, 0f), At(-3f, 0f) + new Vector2(256f, 0f), 8);
		Frames(10);
		Assert.False(slider.IsDragging);

		// MoveToValue replaces the coasting from the flick, so the slider stops on 0.2.
		slider.MoveToValue(0.2f);
		StandIn.Run(3f);
		Assert.Equal(0.2f, slider.Val);
	}

	[Fact]
	public void FlickSliderMovesToTicksAcrossTheSeamWhenLoopingAndStopsAtItsBoundsOtherwise()
	{
		// Four ticks on a loop sit at 0, 0.25, 0.5 and 0.75, with the seam between 0.75 and 0.
		var ring = Slider(true, 4);
		StandIn.Frame();
		ring.MoveToTick(3);
		StandIn.Run(2f);
		Assert.Equal(0.75f, ring.Val);
		// Reaching tick 3 from 0 goes one step backwards across the seam, so loopCount drops to
		// -1.
		Assert.Equal(-1, ring.loopCount);
		ring.MoveToNextTick();
		StandIn.Run(2f);
		Assert.Equal(0f, ring.Val);
		// The next tick after 3 is 0, across the seam forwards, so loopCount returns to 0 and
		// targeting ends on arrival.
		Assert.Equal(0, ring.loopCount);
		Assert.False(ring.IsTargeting);
		ring.MoveToPreviousTick();
		StandIn.Run(2f);
		Assert.Equal(0.75f, ring.Val);
		Assert.Equal(-1, ring.loopCount);

		ring.enabled = false;
		// Three ticks on a bar sit at 0, 0.5 and 1.
		var bar = Slider(false, 3);
		StandIn.Frame();
		bar.MoveToValue(1f);
		StandIn.Run(2f);
		bar.MoveToNextTick();
		StandIn.Run(2f);
		Assert.Equal(1f, bar.Val);
		// At 1 there is no next tick, so the value stays and no target is set.
		Assert.False(bar.IsTargeting);
		StandIn.Swipe(At(0f, 0f), At(0f, 0f) - new Vector2(256f, 0f), 4);
		Frames(2);
		// Resting at a bound does not stop a new drag from starting.
		Assert.True(bar.IsDragging);
	}

	[Fact]
	public void TouchJoystickReportsTheFingersOffsetAndLeavesTouchesOnTheGuiAlone()
	{
		// Layer 8 is named GUI. The button on it sits to the left; the ground, on the default
		// layer, sits to the right.
		StandIn.DefineLayer("GUI", 8);
		Scene<BoxCollider>("Button", new Vector3(-4f, 0f, 0f)).gameObject.layer = 8;
		Scene<BoxCollider>("Ground", new Vector3(4f, 0f, 0f));
		Scene<TouchJoystick>("Joystick", Vector3.zero);
		var offsets = new List<Vector2>();
		TouchJoystick.OnJoystickInputChanged changed = d => offsets.Add(d);
		TouchJoystick.onJoystickInputChanged += changed;

		StandIn.Swipe(At(4f, 0f), At(4f, 0f) + new Vector2(30f, -12f), 2);
		StandIn.Run(0.2f);
		// Offsets are in screen pixels from the start: half after one step, the whole after two,
		// and zero when the finger lifts.
		Assert.Equal(new[] { new Vector2(15f, -6f), new Vector2(30f, -12f), Vector2.zero }, offsets);

		offsets.Clear();
		StandIn.Swipe(At(-4f, 0f), At(-4f, 0f) + new Vector2(30f, 0f), 2);
		StandIn.Run(0.2f);
		TouchJoystick.onJoystickInputChanged -= changed;
		// A touch that starts on the GUI layer's collider is ignored by the joystick.
		Assert.Empty(offsets);
	}
}
