/*
 * Tests ObjectMethod and MethodTrigger against Lamp, whose methods record each call as text in
 * calls. Stored builds a call to a named method and, when an argument type is given, places one
 * ObjectMethodParameter in the call's private parameters field through reflection. Fire then runs
 * the stored calls in order, and the recorded strings show which stored field each argument type
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Sylevik.Core;
using UnityEngine;
using Xunit;

/// <summary>A scene object whose public methods are wired as stored calls.</summary>
public class Lamp : MonoBehaviour
{
	public List<string> calls = new List<string>();

	public void SwitchOn() { calls.Add("on"); }
	public void SetLit(bool lit) { calls.Add("lit " + lit); }
	public void SetLevel(int level) { calls.Add("level " + level); }
	public void SetBrightness(float b) { calls.Add("brightness " + b); }
	public void SetLabel(string label) { calls.Add("label " + label); }
	public void MoveTo(Vector3 p) { calls.Add("move " + p.x + "," + p.y + "," + p.z); }
	public void Aim(Vector2 p) { calls.Add("aim " + p.x + "," + p.y); }
	public void SetTint(Color c) { calls.Add("tint " + c.r); }
	public void SetMode(LightType t) { calls.Add("mode " + t); }
	public void Follow(GameObject go) { calls.Add("follow " + go.name); }
	public int Count() { calls.Add("count"); return calls.Count; }
}

public class ObjectMethodTests : GameTest
{
	/// <summary>
	/// The set callback must be given whenever argType is; it fills the parameter's stored value.
	/// </summary>
	static ObjectMethod Stored(UnityEngine.Object target, string method, Type argType = null, Action<ObjectMethodParameter> set = null)
	{
		var m = new ObjectMethod(target, method);
		if (argType != null)
		{
			var p = new ObjectMethodParameter(argType, "value");
			set(p);
			typeof(ObjectMethod).GetField("parameters", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m, new[] { p });
		}
		return m;
	}

	[Fact]
	public void TriggerCallsEachStoredMethodWithItsStoredArgument()
	{
		var lamp = new GameObject("Lamp").AddComponent<Lamp>();
		var target = new GameObject("Target");
		var trigger = new GameObject("Trigger").AddComponent<MethodTrigger>();
		// Each type reads its own stored field. Vector2 takes x and y of vectorValue and drops z,
		// an enum is read from intValue, and a GameObject from objValue.
		trigger.methods = new[] {
			Stored(lamp, "SwitchOn"),
			Stored(lamp, "SetLit", typeof(bool), p => p.boolValue = true),
			Stored(lamp, "SetLevel", typeof(int), p => p.intValue = 3),
			Stored(lamp, "SetBrightness", typeof(float), p => p.floatValue = 2f),
			Stored(lamp, "SetLabel", typeof(string), p => p.stringValue = "hall"),
			Stored(lamp, "MoveTo", typeof(Vector3), p => p.vectorValue = new Vector3(1f, 2f, 3f)),
			Stored(lamp, "Aim", typeof(Vector2), p => p.vectorValue = new Vector3(4f, 5f, 6f)),
			Stored(lamp, "SetTint", typeof(Color), p => p.colorValue = new Color(1f, 0f, 0f, 1f)),
			Stored(lamp, "SetMode", typeof(LightType), p => p.intValue = (int)LightType.Spot),
			Stored(lamp, "Follow", typeof(GameObject), p => p.objValue = target),
			Stored(lamp, "Count"),
		};

		trigger.Fire();
		Assert.Equal(new[] { "on", "lit True", "level 3", "brightness 2", "label hall", "move 1,2,3", "aim 4,5", "tint 1", "mode Spot", "follow Target", "count" }, lamp.calls);
		// Count returns an int, so its call reports a return value.
		Assert.True(trigger.methods[10].hasReturnValue);
	}

	[Fact]
	public void AGameObjectArgumentIsHandedInAtTheCall()
	{
		var lamp = new GameObject("Lamp").AddComponent<Lamp>();
		var call = Stored(lamp, "Follow", typeof(GameObject), p => { });
		// With the GameObject argument type, the object passed to Invoke is the one handed to the
		// method; the stored parameter is left empty.
		call.argumentType = ObjectMethod.ArgumentType.GameObject;
		call.Invoke(new GameObject("Player"));
		Assert.Equal(new[] { "follow Player" }, lamp.calls);
	}

	[Fact]
	public void AMissingOrDestroyedTargetIsSkipped()
	{
		var lamp = new GameObject("Lamp").AddComponent<Lamp>();
		var gone = new GameObject("Gone").AddComponent<Lamp>();
		var trigger = new GameObject("Trigger").AddComponent<MethodTrigger>();
		trigger.methods = new[] { Stored(gone, "SwitchOn"), Stored(null, "SwitchOn"), Stored(lamp, "SwitchOn") };
		// The destroyed target and the null target are passed over without stopping Fire, so the
		// third call still runs.
		UnityEngine.Object.DestroyImmediate(gone.gameObject);

		trigger.Fire();
		Assert.Equal(new[] { "on" }, lamp.calls);
	}
}
