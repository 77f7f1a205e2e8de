/*
 * Checks how the named-input components set the inputEnabled flag on InputObject components,
 * including components under inactive parents, and when the OnInputEnable and OnInputDisable hooks
 * fire. The hooks only run while the object is active and the component is enabled. A flag set on
 * an inactive object takes effect without a hook call.
 */
using System.Collections.Generic;
using Sylevik.Core.Actions;
using Sylevik.UserInput;
using UnityEngine;
using Xunit;

public class InputFlagTests : GameTest
{
	/// <summary>An input object as a button would derive it, noting its hooks.</summary>
	class NotingInput : InputObject
	{
		/// <summary>
		/// Records hook calls in order, so a test can compare the exact enable and disable
		/// sequence.
		/// </summary>
		public readonly List<string> calls = new List<string>();
		protected override void OnInputEnable() { calls.Add("enable"); }
		protected override void OnInputDisable() { calls.Add("disable"); }
	}

	static GameObject Child(string name, GameObject parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	[Fact]
	public void NamedInputsSwitchTheFlagsOfAnObjectAndItsChildrenInactiveOnesToo()
	{
		var menu = new GameObject("Menu");
		menu.SetActive(false);
		var play = Child("Play", Child("Buttons", menu)).AddComponent<NotingInput>();
		var back = Child("Back", menu).AddComponent<InputVisibleObject>();
		var one = new GameObject("Named").AddComponent<SetNamedInputEnabled>();
		one.path = "Menu/Buttons";
		var many = new GameObject("NamedMany").AddComponent<SetNamedInputsEnabled>();
		many.paths = new[] { "/Menu/Nowhere", "Menu/Buttons" };

		// The path names only Buttons, so Play under it is switched off and Back, a sibling of
		// Buttons, stays on.
		one.Run();
		Assert.False(play.inputEnabled);
		Assert.True(back.inputEnabled);
		menu.SetActive(true);
		Assert.Empty(play.calls);

		// The missing first path is skipped, and the second still switches Play on.
		many.Enable();
		Assert.True(play.inputEnabled);
		menu.SetActive(false);
		menu.SetActive(true);
		// Each reactivation of an enabled input repeats the disable and enable hooks.
		Assert.Equal(new[] { "enable", "disable", "enable" }, play.calls);

		var collection = menu.AddComponent<InputCollection>();
		collection.LoadChildInputs();
		collection.DisableInput();
		Assert.False(back.inputEnabled);
		Assert.Equal("disable", play.calls[3]);
		play.enabled = false;
		// While the component is disabled, EnableInput adds no hook call. The enable hook arrives
		// once the component is enabled again.
		collection.EnableInput();
		Assert.Equal(4, play.calls.Count);
		play.enabled = true;
		Assert.Equal("enable", play.calls[4]);
	}

	[Fact]
	public void NamedInputSwitchesTheSceneObjectNotAPrefabOfTheSameName()
	{
		var prefab = StandIn.CreatePrefab("Other2").AddComponent<InputObject>();
		var other = new GameObject("Other2").AddComponent<InputObject>();

		// Only the object in the scene is switched. The prefab with the same name keeps its flag.
		NamedInput.SetEnabled("Other2", false);
		Assert.False(other.inputEnabled);
		Assert.True(prefab.inputEnabled);
	}
}
