/*
 * Exercises scene loading through SceneManager: named scenes loaded single or additive, at once or
 * over frames, and the LoadScene action with SceneManagerTrigger events. It also covers the
 * cancelling of pending loads and the SceneTransition overlay, whose shader floats track a load.
 * Scene.Build() runs first in each test, and scenes are registered with StandIn as builders.
 * StandIn.Frame and StandIn.Run advance time so asynchronous loads can progress.
 */
using System.Collections.Generic;
using Sylevik.Core;
using Sylevik.Math;
using Sylevik.Scenes;
using Sylevik.Scenes.Actions;
using Sylevik.Scenes.Events;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
	/// <summary>A scene as the editor saves it: its root holds a ManagedScene and is named after the scene.</summary>
	public static void RegisterScene(string name, System.Action<GameObject> fill = null)
	{
		// The root stays inactive while ManagedScene and the fill callback's components are added,
		// so in Unity none of them wakes until everything is in place.
		StandIn.RegisterScene(name, () => {
			var root = new GameObject(name);
			root.SetActive(false);
			root.AddComponent<ManagedScene>();
			if (fill != null) fill(root);
			root.SetActive(true);
		});
	}

	static GameObject Persistent(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		// DontDestroyOnLoad keeps the object through single-mode loads such as the one of Level.
		// It starts inactive so its components can be set up before they wake.
		Object.DontDestroyOnLoad(go);
		return go;
	}

	[Fact]
	public void ScenesLoadByNameSingleOrAdditiveAtOnceOrOverFrames()
	{
		Scene.Build();
		RegisterScene("Level");
		RegisterScene("Menu");
		var go = Persistent("Loader");
		var trigger = go.AddComponent<SceneManagerTrigger>();
		var load = go.AddComponent<LoadScene>();
		load.sceneName = "Level";
		load.async = true;
		var events = new List<string>();
		var progress = new List<float>();
		trigger.onLoadStart.AddListener(() => events.Add("start"));
		trigger.onLoadAsyncStart.AddListener(() => events.Add("async"));
		trigger.onLoadProgress.AddListener(p => progress.Add(p));
		trigger.onLoadFinish.AddListener(() => events.Add("finish"));
		load.onSceneLoaded.AddListener(scene => events.Add("loaded " + scene.name));
		go.SetActive(true);
		StandIn.Frame();

		load.Load();
		StandIn.Frame();
		Assert.Equal(new[] { "start", "async" }, events);
		Assert.Null(GameObject.Find("Level"));
		StandIn.Run(0.2f);
		Assert.Equal(new[] { "start", "async", "loaded Level", "finish" }, events);
		// Progress rises in equal steps of 0.225, and its last report jumps to 1 rather than to
		// 0.9.
		Assert.Equal(new[] { 0f, 0.225f, 0.45f, 0.675f, 1f }, progress, new Near());
		Assert.NotNull(GameObject.Find("Level"));
		Assert.Null(GameObject.Find("QuitOnBack"));

		var manager = Locator.Get<SceneManager>();
		ManagedScene menu = null;
		// With the second argument true, Menu loads additively, so the one Level stays. The
		// callback gets the same ManagedScene that GetScenes lists.
		manager.LoadScene("Menu", true, false, s => menu = s);
		StandIn.Frame();
		Assert.Same(manager.GetScenes("Menu")[0], menu);
		Assert.Single(manager.GetScenes("Level"));

		ManagedScene level = null;
		// With false the load is single: Menu is unloaded and only the new Level remains, while
		// the manager itself survives.
		manager.LoadScene("Level", false, false, s => level = s);
		StandIn.Frame();
		Assert.NotNull(level);
		Assert.Empty(manager.GetScenes("Menu"));
		Assert.Equal(new[] { level }, manager.GetScenes("Level"));
		Assert.NotNull(Locator.Get<SceneManager>());
	}

	[Fact]
	public void BlockingSingleLoadCancelsPendingLoadsAndEachDuplicateLoadFinishes()
	{
		Scene.Build();
		RegisterScene("Level");
		RegisterScene("Menu");
		var manager = Locator.Get<SceneManager>();
		var results = new List<string>();
		// A blocking additive Level load is followed by a single Menu load. The pending Level
		// request is cancelled and its callback gets null, yet the warning shows the Level scene
		// still arrived outside the manager.
		manager.LoadScene("Level", true, true, s => results.Add("first " + (s == null ? "cancelled" : s.name)));
		manager.LoadScene("Menu", false, false, s => results.Add("menu " + s.name));
		StandIn.Run(0.3f);
		Assert.Equal(new[] { "first cancelled", "menu Menu" }, results);
		Assert.Contains(Lines, l => l.StartsWith("Warning: Scene was loaded unexpectedly, without using a SceneManager: Level"));

		results.Clear();
		var scenes = new List<ManagedScene>();
		// Two identical additive loads queued in one frame each get their own callback and their
		// own scene instance.
		manager.LoadScene("Level", true, false, s => scenes.Add(s));
		manager.LoadScene("Level", true, false, s => scenes.Add(s));
		StandIn.Frame();
		Assert.Equal(2, scenes.Count);
		Assert.Equal(2, manager.GetScenes("Level").Length);
	}

	[Fact]
	public void TransitionCapturesTheFrameShowsProgressAndFadesOut()
	{
		Scene.Build();
		RegisterScene("Level");
		var go = Persistent("Transition");
		var transition = go.AddComponent<SceneTransition>();
		var shared = new Material(Shader.Find("Hidden/SceneTransition"));
		transition.material = shared;
		transition.resolution = 0.5f;
		transition.outDuration = 0.5f;
		transition.outInterpolation = Interpolate.Type.Linear;
		go.SetActive(true);
		var camera = go.GetComponent<Camera>();
		var material = transition.material;
		// The getter returns a different material from the one assigned, so the component sets its
		// shader floats on its own instance.
		Assert.NotSame(shared, material);
		// The Camera comes with SceneTransition; it stays disabled at depth 100 until a load
		// starts.
		Assert.False(camera.enabled);
		Assert.Equal(100f, camera.depth);

		Locator.Get<SceneManager>().LoadScene("Level");
		Assert.True(camera.enabled);
		Assert.Equal(1f, material.GetFloat("_StartProgress"));
		StandIn.Frame(0.125f);
		var captured = (Texture2D)material.GetTexture("_LastTex");
		// With resolution 0.5 the capture is half the screen in each direction, so 512 by 384
		// reflects a 1024 by 768 screen.
		Assert.Equal(512, captured.width);
		Assert.Equal(384, captured.height);
		Assert.Equal(0.225f, material.GetFloat("_LoadProgress"), 3);
		StandIn.Frame(0.125f);
		Assert.Equal(0.45f, material.GetFloat("_LoadProgress"), 3);

		var fade = new List<float>();
		for (int i = 0; i < 10; i++)
		{
			StandIn.Frame(0.125f);
			if (camera.enabled) fade.Add(material.GetFloat("_FinishProgress"));
		}
		Assert.Equal(1f, material.GetFloat("_LoadProgress"));
		Assert.Same(captured, material.GetTexture("_LastTex"));
		// After two frames held at 0, the fade steps by 0.125 / 0.5 = 0.25 per frame. The camera
		// is disabled on the frame it would reach 1, so 1 is never sampled.
		Assert.Equal(new[] { 0f, 0f, 0.25f, 0.5f, 0.75f }, fade);
		Assert.False(camera.enabled);

		// The next load shows its transition from the start.
		Locator.Get<SceneManager>().LoadScene("Level");
		Assert.True(camera.enabled);
		Assert.Equal(0f, material.GetFloat("_FinishProgress"));
	}

	class Near : IEqualityComparer<float>
	{
		/// <summary>
		/// Floats within 0.001 count as equal. GetHashCode is 0 for every value, so hashing never
		/// splits values that Equals would match.
		/// </summary>
		public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 1e-3f; }
		public int GetHashCode(float f) { return 0; }
	}
}
