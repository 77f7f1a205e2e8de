/*
 * Tests the view system. A ViewProvider holds ViewController templates built from prefabs or
 * scenes, and a root NavigationController stacks the views that NavigationActions or ViewActions
 * push. Each UIView reports its input changes and show/hide steps through persistent listeners
 * into ViewEventLog. The tests read that log to check event order and transition timing. They also
 * check what each unload action does to hidden views, re-entrant and cancelled loads, ToggleViews
 * and ViewAnimator.
 */
using System.Collections.Generic;
using System.Linq;
using Sylevik.Core;
using Sylevik.Scenes;
using Sylevik.Scenes.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>What a view's inspector events are wired to in these tests: it notes each call.</summary>
public class ViewEventLog : MonoBehaviour
{
	/// <summary>
	/// Static, so the listeners on every view instance write to one list; each ViewTests
	/// constructor clears it.
	/// </summary>
	public static readonly List<string> lines = new List<string>();
	/// <summary>
	/// Instances spawned from a prefab carry a (Clone) suffix, and stripping it logs them by prefab
	/// name.
	/// </summary>
	public void Note(string what) { lines.Add(name.Replace("(Clone)", "") + " " + what); }
	public void WillShow(float duration) { Note("willShow " + duration); }
	public void WillHide(float duration) { Note("willHide " + duration); }
}

public class ViewTests : GameTest
{
	public ViewTests() { ViewEventLog.lines.Clear(); }

	/// <summary>A view prefab: a canvas with its raycaster and a UIView whose events are wired to a log.</summary>
	static GameObject ViewPrefab(string name)
	{
		var prefab = StandIn.CreatePrefab(name);
		prefab.AddComponent<Canvas>();
		prefab.AddComponent<GraphicRaycaster>();
		var view = prefab.AddComponent<UIView>();
		var log = prefab.AddComponent<ViewEventLog>();
		// WillShow and WillHide receive the duration the event passes; the other listeners log a
		// fixed word through Note.
		view.onWillShow.AddPersistentListener(log, "WillShow");
		view.onDidShow.AddPersistentListener(log, "Note", "didShow");
		view.onWillHide.AddPersistentListener(log, "WillHide");
		view.onDidHide.AddPersistentListener(log, "Note", "didHide");
		view.onInputEnable.AddPersistentListener(log, "Note", "input on");
		view.onInputDisable.AddPersistentListener(log, "Note", "input off");
		return prefab;
	}

	/// <summary>A view controller template held by the ViewProvider.</summary>
	static ViewController Template(string viewName, GameObject prefab, ViewController.UnloadAction unload = ViewController.UnloadAction.Destroy, ViewTransition transition = null)
	{
		// The controller is added as a child of the provider and appended to the provider's
		// viewControllers array.
		var provider = Locator.Get<ViewProvider>();
		var go = Scene.Child(provider.gameObject, viewName + "Controller");
		var ctrl = go.AddComponent<ViewController>();
		ctrl.viewName = viewName;
		ctrl.prefab.direct = prefab;
		ctrl.unloadAction = unload;
		ctrl.transition = transition;
		provider.viewControllers = provider.viewControllers.Concat(new[] { ctrl }).ToArray();
		return ctrl;
	}

	static ViewTransition Fade()
	{
		// A transition prefab: a copy named Fade(Clone) exists while the transition runs.
		var fade = StandIn.CreatePrefab("Fade").AddComponent<ViewTransition>();
		fade.showDuration = 0.5f;
		fade.hideDuration = 0.25f;
		return fade;
	}

	[Fact]
	public void ViewActionsPushViewsOnTheRootAndBackReturnsToTheOneBeneath()
	{
		Scene.Build();
		var fade = Fade();
		Template("Menu", ViewPrefab("Menu"), ViewController.UnloadAction.Deactivate);
		Template("Settings", ViewPrefab("Settings"), transition: fade);
		var actions = new GameObject("Buttons").AddComponent<NavigationActions>();
		var root = (NavigationController)Locator.Get<ViewController>();
		StandIn.Frame();

		actions.ShowView("Menu");
		var menu = root.visibleViewController.view;
		// With no transition the show runs at once with duration 0: input goes off, the view
		// shows, then input comes back on.
		Assert.Equal(new[] { "Menu input off", "Menu willShow 0", "Menu input on", "Menu didShow" }, ViewEventLog.lines);
		ViewEventLog.lines.Clear();

		actions.ShowView("Settings");
		// A second request for the view already on top is ignored, so there are still two
		// children.
		actions.ShowView("Settings");
		var settings = root.visibleViewController.view;
		Assert.Equal(2, root.children.Count);
		// Menu hides with Settings' transition, so both views use its 0.5 s show duration. Both
		// views have input off meanwhile, and the raycaster is disabled.
		Assert.Equal(new[] { "Menu input off", "Menu willHide 0.5", "Settings input off", "Settings willShow 0.5" }, ViewEventLog.lines);
		Assert.False(settings.GetComponent<GraphicRaycaster>().enabled);
		Assert.NotNull(GameObject.Find("Fade(Clone)"));
		StandIn.Run(0.4f);
		// At 0.4 s the half-second transition is still running.
		Assert.Equal(4, ViewEventLog.lines.Count);
		StandIn.Run(0.2f);
		Assert.Equal(new[] { "Menu didHide", "Settings input on", "Settings didShow" }, ViewEventLog.lines.Skip(4));
		Assert.True(settings.GetComponent<GraphicRaycaster>().enabled);
		Assert.Null(GameObject.Find("Fade(Clone)"));
		// Menu's unload action is Deactivate, so its view is kept but inactive.
		Assert.False(menu.gameObject.activeSelf);
		ViewEventLog.lines.Clear();

		actions.Back();
		// Back reactivates Menu at once and makes it the visible controller.
		Assert.Same(menu, root.visibleViewController.view);
		Assert.True(menu.gameObject.activeSelf);
		StandIn.Run(0.3f);
		// Going back uses Settings' transition and its 0.25 s hide duration for both views. Menu
		// logs no input off here, since its input has stayed off while it was hidden.
		Assert.Equal(new[] { "Settings input off", "Settings willHide 0.25", "Menu willShow 0.25",
			"Settings didHide", "Menu input on", "Menu didShow" }, ViewEventLog.lines);
		// Settings uses the default Destroy action, so its view is gone.
		Assert.True(settings == null);
		Assert.Single(root.children);
		Assert.True(root.visibleViewController.isShowing);
	}

	[Fact]
	public void ViewShownOverAViewFromItsSceneIsHiddenByNameAndKept()
	{
		Scene.Build();
		SceneTests.RegisterScene("HelpScene", scene => scene.AddComponent<View>());
		var menuPrefab = ViewPrefab("Menu");
		// This ViewActions uses the menu's own controller rather than the root, so Help becomes a
		// child of Menu.
		var local = Scene.Child(menuPrefab, "HelpButton").AddComponent<ViewActions>();
		local.useRootController = false;
		local.viewName = "Help";
		Template("Menu", menuPrefab);
		// Help has no prefab; its view comes from the HelpScene scene, whose root has a View.
		var help = Template("Help", null, ViewController.UnloadAction.None);
		help.scene = "HelpScene";
		help.modal = true;
		var actions = new GameObject("Buttons").AddComponent<ViewActions>();
		StandIn.Frame();

		actions.ShowView("Menu");
		var menu = Locator.Get<ViewController>().GetChild("Menu");
		var button = menu.view.GetComponentInChildren<ViewActions>();
		button.ShowView();
		// Asking for the modal Help turns Menu's input off at once, while the scene loads over the
		// next frame.
		Assert.False(menu.view.inputEnabled);
		var helpCtrl = menu.GetChild("Help");
		Assert.True(helpCtrl.isViewLoading);
		StandIn.Frame();
		Assert.True(helpCtrl.isShowing);
		Assert.Same(GameObject.Find("HelpScene").GetComponent<View>(), helpCtrl.view);
		// Menu stays showing under Help.
		Assert.True(menu.isShowing);

		button.HideView();
		Assert.Null(menu.GetChild("Help"));
		Assert.False(helpCtrl.isShowing);
		Assert.True(menu.view.inputEnabled);
		// With UnloadAction None the scene's view is hidden but its object stays active.
		Assert.True(helpCtrl.view.gameObject.activeSelf);
	}

	/// <summary>
	/// For both Destroy and Deactivate, showing the top view again neither unloads nor hides it.
	/// </summary>
	[Theory]
	[InlineData(ViewController.UnloadAction.Destroy)]
	[InlineData(ViewController.UnloadAction.Deactivate)]
	public void ShowingTheViewOnTopAgainLeavesItShown(ViewController.UnloadAction unload)
	{
		Scene.Build();
		Template("Menu", ViewPrefab("Menu"), unload);
		var actions = new GameObject("Buttons").AddComponent<NavigationActions>();
		var root = (NavigationController)Locator.Get<ViewController>();
		StandIn.Frame();

		actions.ShowView("Menu");
		StandIn.Frame();
		actions.ShowView("Menu");
		StandIn.Frame();
		Assert.Single(root.children);
		Assert.True(root.visibleViewController.isShowing);
		Assert.True(root.visibleViewController.view.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ALoadCallbackThatLoadsTheSameViewAgainRunsOnce()
	{
		Scene.Build();
		var menu = Template("Menu", ViewPrefab("Menu"));
		var loads = 0;
		// The inner LoadView is called from inside the outer one's callback. The count shows the
		// nested callback runs exactly once, and the view is already loaded from the prefab when
		// LoadView returns.
		menu.LoadView(() => menu.LoadView(() => loads++));
		Assert.Equal(1, loads);
		Assert.NotNull(menu.view);
	}

	[Theory]
	[InlineData(ViewController.UnloadAction.None)]
	[InlineData(ViewController.UnloadAction.Destroy)]
	[InlineData(ViewController.UnloadAction.Deactivate)]
	public void ToggleViewsFlipsBetweenItsTwoViews(ViewController.UnloadAction unload)
	{
		Scene.Build();
		var tabsPrefab = ViewPrefab("Tabs");
		var toggle = Scene.Child(tabsPrefab, "Toggle").AddComponent<ToggleViews>();
		toggle.viewA = "A";
		toggle.viewB = "B";
		toggle.animated = false;
		Template("Tabs", tabsPrefab);
		Template("A", ViewPrefab("A"), unload);
		Template("B", ViewPrefab("B"), unload);
		new GameObject("Buttons").AddComponent<ViewActions>().ShowView("Tabs");
		StandIn.Frame();
		// Fetched again from the spawned view, because the component built into the prefab is not
		// the one in the scene.
		toggle = Locator.Get<ViewController>().GetChild("Tabs").view.GetComponentInChildren<ToggleViews>();
		var shown = new List<string>();
		toggle.onShowA.AddListener(() => shown.Add("A"));
		toggle.onShowB.AddListener(() => shown.Add("B"));
		ViewEventLog.lines.Clear();

		toggle.ShowViewA();
		// With animated off, each switch completes at once.
		Assert.Equal(new[] { "A" }, shown);
		toggle.Toggle();
		toggle.Toggle();
		toggle.Toggle();
		Assert.Equal(new[] { "A", "B", "A", "B" }, shown);
		var didShow = ViewEventLog.lines.Where(l => l.EndsWith("didShow") || l.EndsWith("didHide"));
		// Every switch hides the other view before showing the chosen one, and the first ShowViewA
		// logs B didHide even though B was never shown.
		Assert.Equal(new[] { "B didHide", "A didShow", "A didHide", "B didShow", "B didHide", "A didShow", "A didHide", "B didShow" }, didShow);
		var b = Locator.Get<ViewController>().GetChild("Tabs").GetChild("B");
		Assert.True(b.isShowing);
		// For all three unload actions, the last view shown is showing and active.
		Assert.True(b.view.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ViewAnimatorTriggersItsAnimatorAndFitsItsSpeedToTheTransition()
	{
		Scene.Build();
		var controller = new RuntimeAnimatorController();
		var layer = controller.layers[0];
		var hidden = layer.AddState("Hidden", null);
		var showing = layer.AddState("Showing", null);
		var shown = layer.AddState("Shown", null);
		var hiding = layer.AddState("Hiding", null);
		layer.defaultState = hidden;
		// A four-state loop in which each trigger moves the machine one step: Hidden → Showing →
		// Shown → Hiding → Hidden.
		foreach (var step in new[] { (hidden, showing, "Show"), (showing, shown, "DidShow"), (shown, hiding, "Hide"), (hiding, hidden, "DidHide") })
		{
			controller.AddParameter(step.Item3, AnimatorControllerParameterType.Trigger);
			step.Item1.AddTransition(step.Item2).AddCondition(AnimatorConditionMode.If, 0f, step.Item3);
		}
		var prefab = ViewPrefab("Dialog");
		var art = Scene.Child(prefab, "Art");
		art.AddComponent<Animator>().runtimeAnimatorController = controller;
		art.AddComponent<ViewAnimator>();
		// Fade shows in 0.5 s and hides in 0.25 s.
		Template("Dialog", prefab, ViewController.UnloadAction.None, Fade());
		var actions = new GameObject("Buttons").AddComponent<ViewActions>();
		StandIn.Frame();

		actions.ShowView("Dialog");
		var animator = Locator.Get<ViewController>().GetChild("Dialog").view.GetComponentInChildren<Animator>();
		StandIn.Frame();
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Showing"));
		// Speed is 1 divided by the transition's duration: 1 / 0.5 = 2 while showing, 1 / 0.25 = 4
		// while hiding, and back to 1 once a step ends.
		Assert.Equal(2f, animator.speed);
		StandIn.Run(0.5f);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Shown"));
		Assert.Equal(1f, animator.speed);

		actions.HideView("Dialog");
		StandIn.Frame();
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Hiding"));
		Assert.Equal(4f, animator.speed);
		StandIn.Run(0.3f);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Hidden"));
		Assert.Equal(1f, animator.speed);
	}

	[Fact]
	public void AViewWhoseSceneLoadWasCancelledLoadsOnTheNextTry()
	{
		Scene.Build();
		SceneTests.RegisterScene("HelpScene", scene => scene.AddComponent<View>());
		SceneTests.RegisterScene("Level");
		var help = Template("Help", null);
		help.scene = "HelpScene";
		StandIn.Frame();
		var loaded = new List<bool>();

		help.LoadView(() => loaded.Add(help.isViewLoaded));
		// Loading Level cancels the pending HelpScene load.
		Locator.Get<SceneManager>().LoadScene("Level", false, false);
		StandIn.Frame();
		help.LoadView(() => loaded.Add(help.isViewLoaded));
		StandIn.Frame();
		// The first callback still runs but reports no view, and the second try loads it.
		Assert.Equal(new[] { false, true }, loaded);
	}
}
