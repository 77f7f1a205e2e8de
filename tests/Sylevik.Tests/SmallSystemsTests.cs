/*
 * Checks three small core components in isolation. A Switch sets or flips a bool and raises its
 * per-instance and static change events only when the value really changes. A generic
 * ConditionEvent calls back on every update its condition accepts, and it compares by value. An
 * InputHelper writes one chosen motion-sensor axis into a UI Text each frame.
 */
using System.Collections.Generic;
using Sylevik.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallSystemsTests : GameTest
{
	[Fact]
	public void SwitchTurnsOnOffOrTogglesAndReportsOnlyRealChanges()
	{
		var go = new GameObject("Lamp");
		var lamp = go.AddComponent<Switch>();
		var heard = new List<string>();
		lamp.onChanged += v => heard.Add("lamp " + v);
		Switch.OnChangedStatic onStatic = (s, v) => heard.Add(s.name + " static " + v);
		// The static event outlives this object, so the handler is removed in the finally block
		// even when an assert throws.
		Switch.onChangedStatic += onStatic;
		try
		{
			// Starting from false: TurnOn gives true (reported); TurnOn again changes nothing;
			// Toggle gives false (reported); TurnOff changes nothing; Toggle gives true
			// (reported). Each report lists the instance event before the static one.
			foreach (var type in new[] { Switch.Type.TurnOn, Switch.Type.TurnOn, Switch.Type.Toggle, Switch.Type.TurnOff, Switch.Type.Toggle })
			{
				lamp.type = type;
				lamp.Run();
			}
			Assert.True(lamp.val);
			Assert.Equal(new[] { "lamp True", "Lamp static True", "lamp False", "Lamp static False", "lamp True", "Lamp static True" }, heard);
		}
		finally { Switch.onChangedStatic -= onStatic; }
	}

	[Fact]
	public void ConditionEventCallsBackOnEveryUpdateWhileItsConditionHolds()
	{
		var values = new List<int>();
		ConditionEvent<int>.OnConditionMet met = (c, v) => values.Add(v);
		var evt = new ConditionEvent<int>(Condition<int>.GreaterThanOrEqual(3), met);
		// The event fires every time, not only on a change: 3 and then 4 both fire because the
		// condition still holds, while 1 and 2 fail it.
		foreach (var v in new[] { 1, 3, 4, 2, 5 }) evt.Update(v);
		Assert.Equal(new[] { 3, 4, 5 }, values);

		// An equal pair is found in a collection, so it can be removed.
		var events = new List<ConditionEvent<int>> { evt };
		Assert.True(events.Remove(new ConditionEvent<int>(Condition<int>.GreaterThanOrEqual(3), met)));
		// A different threshold with the same callback is not equal.
		Assert.DoesNotContain(new ConditionEvent<int>(Condition<int>.GreaterThanOrEqual(4), met), new[] { evt });
	}

	[Fact]
	public void InputHelperShowsTheChosenSensorAxisToOneDecimal()
	{
		StandIn.SetMotion(new Vector3(0f, 3f, 4f), new Vector3(0f, 0f, -2f), new Vector3(1f, 1f, 0f));
		var shown = new Dictionary<InputHelper.InputType, Text>();
		foreach (var type in new[] { InputHelper.InputType.UserAccelerationZ, InputHelper.InputType.AccelerationZ, InputHelper.InputType.RotationRateX })
		{
			var go = new GameObject(type.ToString());
			// The object is kept inactive until type and text are set, so the helper wakes already
			// configured.
			go.SetActive(false);
			var helper = go.AddComponent<InputHelper>();
			helper.type = type;
			helper.text = shown[type] = go.AddComponent<Text>();
			go.SetActive(true);
		}
		StandIn.Frame();
		// The expected text matches each vector scaled to unit length and shown to one decimal:
		// 4/5 = 0.8, -2/2 = -1 with no trailing zero, and 1/√2 ≈ 0.71 → 0.7.
		Assert.Equal("0.8", shown[InputHelper.InputType.UserAccelerationZ].text);
		Assert.Equal("-1", shown[InputHelper.InputType.AccelerationZ].text);
		Assert.Equal("0.7", shown[InputHelper.InputType.RotationRateX].text);
	}
}
