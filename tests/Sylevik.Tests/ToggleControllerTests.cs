/*
 * Checks toggle-driven controllers and PrefabEditingGroup. ToggleRendererController enables its
 * own renderer and its active children's renderers while a Toggle is on. TogglePropertyController
 * sets a bool property, named by type and property strings, on an InputObject that is elsewhere in
 * the scene. The lamp stops following its toggle once disabled, while the property controller
 * keeps following.
 */
using Sylevik;
using Sylevik.UserInput;
using Sylevik.Workflow;
using UnityEngine;
using Xunit;
using Toggle = Sylevik.Core.Actions.Toggle;

public class ToggleControllerTests : GameTest
{
	/// <summary>
	/// Builds the component on an inactive object so its fields can be set before it wakes.
	/// </summary>
	static T Inactive<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void ToggleControllersShowRenderersAndSetABoolPropertyAsTheToggleFlips()
	{
		var toggle = Inactive<Toggle>("Switch");
		var lamp = Inactive<ToggleRendererController>("Lamp");
		lamp.toggle = toggle.gameObject;
		var bulb = lamp.gameObject.AddComponent<MeshRenderer>();
		var shade = new GameObject("Shade").AddComponent<MeshRenderer>();
		shade.transform.SetParent(lamp.transform, false);
		var spare = new GameObject("Spare").AddComponent<MeshRenderer>();
		spare.transform.SetParent(lamp.transform, false);
		spare.gameObject.SetActive(false);
		var pad = new GameObject("Pad").AddComponent<InputObject>();
		var lockPad = Inactive<TogglePropertyController>("Lock");
		lockPad.toggle = toggle.gameObject;
		lockPad.typeString = "Sylevik.UserInput.InputObject";
		lockPad.propertyString = "inputEnabled";
		lamp.gameObject.SetActive(true);
		lockPad.gameObject.SetActive(true);
		toggle.gameObject.SetActive(true);

		StandIn.Frame();
		Assert.False(bulb.enabled || shade.enabled || pad.inputEnabled);
		// The inactive child's renderer is left enabled.
		Assert.True(spare.enabled);

		toggle.SetTrue();
		Assert.True(bulb.enabled && shade.enabled && pad.inputEnabled);
		lamp.enabled = false;
		toggle.SetFalse();
		// The disabled lamp no longer follows the toggle, while the property controller still
		// does.
		Assert.True(bulb.enabled);
		Assert.False(pad.inputEnabled);
	}

	[Fact]
	public void PrefabEditingGroupRemovesOrHidesItsGroupWhenItWakes()
	{
		var removed = Inactive<PrefabEditingGroup>("Removed");
		var hidden = Inactive<PrefabEditingGroup>("Hidden");
		hidden.action = PrefabEditingGroup.Action.Disable;
		var kept = Inactive<PrefabEditingGroup>("Kept");
		kept.action = PrefabEditingGroup.Action.None;
		// Waking applies the action at once: Remove (the default) destroys the object, Disable
		// deactivates it, and None leaves it.
		foreach (var g in new[] { removed, hidden, kept }) g.gameObject.SetActive(true);

		// A destroyed Unity object compares equal to null.
		Assert.True(removed.gameObject == null);
		Assert.False(hidden.gameObject.activeSelf);
		Assert.True(kept.gameObject.activeSelf);
	}
}
