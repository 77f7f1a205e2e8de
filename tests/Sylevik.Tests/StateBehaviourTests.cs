/*
 * Exercises StateBehaviour through a Door machine whose hooks are found by their names: OnXEnter,
 * OnXExit, UpdateX and FixedUpdateX. It also exercises DelegateObject, which redirects object and
 * component look-ups to a target. The door test drives frames through StandIn and checks both the
 * hook call order and the onStateChange history. A state with no matching hook simply gets no
 * call.
 */
using System.Collections.Generic;
using Sylevik.Core;
using UnityEngine;
using Xunit;

public enum DoorState { Closed, Opening, Open }

/// <summary>A game's state machine: hooks named after its states.</summary>
public class Door : StateBehaviour<DoorState>
{
	public List<string> calls = new List<string>();

	void OnClosedEnter() { calls.Add("enter Closed"); }
	void OnClosedExit() { calls.Add("exit Closed"); }
	void UpdateClosed() { calls.Add("update Closed"); }
	void OnOpeningEnter() { calls.Add("enter Opening"); }
	/// <summary>
	/// Leaves Opening once half a second has passed since entering it; the test checks that 0.45 s
	/// keeps it and 0.55 s switches.
	/// </summary>
	void UpdateOpening() { calls.Add("update Opening"); if (timeSinceLastSwitch >= 0.5f) state = DoorState.Open; }
	void OnOpeningExit() { calls.Add("exit Opening"); }
	void FixedUpdateOpen() { calls.Add("fixed Open"); }
}

public class StateBehaviourTests : GameTest
{
	[Fact]
	public void StateMachineCallsEnterUpdateAndExitHooksByName()
	{
		var go = new GameObject("Door");
		// The object stays inactive while the handler subscribes, so the first change, into the
		// default Closed state, is heard and heads the changes list.
		go.SetActive(false);
		var door = go.AddComponent<Door>();
		var changes = new List<DoorState>();
		door.onStateChange += changes.Add;
		go.SetActive(true);
		Assert.Equal(new[] { "enter Closed" }, door.calls);

		StandIn.Frame();
		door.state = DoorState.Opening;
		// Setting the current state again is ignored: only one exit and one enter appear.
		door.state = DoorState.Opening;
		Assert.Equal(new[] { "enter Closed", "update Closed", "exit Closed", "enter Opening" }, door.calls);

		door.calls.Clear();
		StandIn.Run(0.45f);
		Assert.Equal(DoorState.Opening, door.state);
		Assert.All(door.calls, c => Assert.Equal("update Opening", c));
		StandIn.Run(0.1f);
		Assert.Equal(DoorState.Open, door.state);
		Assert.Contains("exit Opening", door.calls);
		// Open has no enter hook, but its fixed-update hook runs after the switch.
		Assert.Equal("fixed Open", door.calls[door.calls.Count - 1]);
		Assert.Equal(new[] { DoorState.Closed, DoorState.Opening, DoorState.Open }, changes);
	}

	[Fact]
	public void DelegateObjectRedirectsLookUps()
	{
		var shown = new GameObject("Shown");
		var real = new GameObject("Real");
		var lamp = real.AddComponent<Lamp>();
		shown.AddComponent<Lamp>();

		Assert.Same(shown, DelegateObject.GetGameObject(shown));
		shown.AddComponent<DelegateObject>().target = real;
		Assert.Same(real, DelegateObject.GetGameObject(shown));
		// Shown has its own Lamp, yet the look-up answers with the target's Lamp.
		Assert.Same(lamp, DelegateObject.GetComponent<Lamp>(shown));
		Assert.Null(DelegateObject.GetComponent<Door>(shown));
	}
}
