/*
 * Checks the service provider that Scene.Build sets up: after one frame the Locator returns each
 * service, the root view controller is a navigation controller, and an analytics session has
 * begun. A second build, as on a scene reload, must leave one provider and one scene manager and
 * must not begin a second session. The back-button test checks that Escape runs the newest trigger
 * once and that the next press asks to quit.
 */
using System.Linq;
using HideSeek;
using Sylevik.Analytics;
using Sylevik.Core;
using Sylevik.Scenes;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void ProviderRegistersEveryServiceOnce()
	{
		Scene.Build();
		StandIn.Frame();

		Assert.NotNull(Locator.Get<SceneManager>());
		var root = Locator.Get<ViewController>();
		Assert.IsType<NavigationController>(root);
		Assert.Equal("RootNavigationController", root.name);
		Assert.Equal("root", root.viewName);
		Assert.NotNull(Locator.Get<ViewProvider>());
		Assert.NotNull(Locator.Get<HideSeekStatsRecorder>());
		Assert.NotNull(Locator.Get<HideSeekStatsFile>());
		// The stats object is the same instance as the file's data.
		Assert.Same(Locator.Get<HideSeekStatsFile>().data, Locator.Get<HideSeekStats>());
		Assert.NotNull(Locator.Get<PlayerPrefsSaveData>());
		Assert.NotNull(Locator.Get<AnalyticsServiceManager>());
		Assert.NotNull(Locator.Get<AndroidBackButton>());
		Assert.NotNull(OneSignal.handler);
		Assert.Contains("DebugAnalyticsService: BeginSession", Lines);

		// A reloaded scene brings a second provider, which destroys itself.
		var sceneManager = Locator.Get<SceneManager>();
		Scene.Build();
		StandIn.Frame();
		// The second provider removes itself, so the Locator still returns the first scene
		// manager.
		Assert.Single(Object.FindObjectsOfType<HideSeekServiceProvider>());
		Assert.Single(Object.FindObjectsOfType<SceneManager>());
		Assert.Same(sceneManager, Locator.Get<SceneManager>());
		Assert.Single(Lines, l => l == "DebugAnalyticsService: BeginSession");
	}

	[Fact]
	public void BackButtonRunsNewestTriggerThenQuits()
	{
		Scene.Build();
		var trigger = new GameObject("Popup").AddComponent<AndroidBackTrigger>();
		int backs = 0;
		trigger.backActions.AddListener(() => backs++);
		StandIn.Frame();

		StandIn.PressKey(KeyCode.Escape);
		StandIn.Run(0.2f);
		Assert.Equal(1, backs);
		Assert.False(StandIn.QuitRequested);

		StandIn.PressKey(KeyCode.Escape);
		// The trigger does not run again; this press ends in a quit request.
		StandIn.Run(0.2f);
		Assert.Equal(1, backs);
		Assert.True(StandIn.QuitRequested);
	}
}
