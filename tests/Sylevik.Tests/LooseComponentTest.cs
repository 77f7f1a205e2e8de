/*
 * Base class for component tests. Build creates a GameObject, optionally parents it, places it,
 * adds one component, lets the caller set its fields and then activates it. Point makes bare
 * transforms to use as targets. The Near overloads compare vectors by distance and floats by
 * absolute difference, within a tolerance.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds scene objects as Unity's loader does: inactive, fields set, then activated so that Awake
/// sees the links.
/// </summary>
public abstract class LooseComponentTest : GameTest
{
	protected static T Build<T>(string name, Action<T> setup = null, Vector3 position = default(Vector3), Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		// SetParent with false keeps the local values, so the position is set afterwards and is
		// relative to the parent, or to the world when there is no parent.
		go.transform.localPosition = position;
		var c = go.AddComponent<T>();
		if (setup != null) setup(c);
		go.SetActive(true);
		return c;
	}

	protected static Transform Point(string name, Vector3 position, Transform parent = null)
	{
		var t = new GameObject(name).transform;
		if (parent != null) t.SetParent(parent, false);
		t.localPosition = position;
		return t;
	}

	protected static Camera MainCamera(Vector3 position)
	{
		var cam = Build<Camera>("Main Camera", null, position);
		// Unity's Camera.main looks up the camera by this tag.
		cam.tag = "MainCamera";
		return cam;
	}

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		// The message prints four decimals, so small misses still show in the failure.
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected.ToString("F4") + ", was " + actual.ToString("F4"));
	}

	protected static void Near(float expected, float actual, float tolerance = 1e-3f)
	{
		Assert.True(Mathf.Abs(expected - actual) <= tolerance, "expected " + expected + ", was " + actual);
	}
}
