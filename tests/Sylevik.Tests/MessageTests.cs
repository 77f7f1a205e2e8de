using System.Collections.Generic;
using Sylevik.Core;
using Sylevik.Messages;
using UnityEngine;
using Xunit;
using Toggle = Sylevik.Core.Actions.Toggle;

public class MessageTests : GameTest
{
	/// <summary>
	/// The caller activates the viewer after adding views, so the viewer wakes with its views set.
	/// </summary>
	static MessageViewer Viewer(string boardName, List<string> runs)
	{
		var go = new GameObject("Viewer");
		go.SetActive(false);
		var viewer = go.AddComponent<MessageViewer>();
		viewer.boardName = boardName;
		viewer.onStart.AddListener(() => runs.Add("start"));
		viewer.onFinish.AddListener(() => runs.Add("finish"));
		return viewer;
	}

	static MessageView Bubble(MessageViewer viewer, List<object> shown)
	{
		// The single view records each shown message's data, so the tests can read the order of
		// display.
		var bubble = Scene.Child(viewer.gameObject, "Bubble").AddComponent<MessageView>();
		viewer.views = new[] { bubble };
		bubble.onShow.AddListener(v => shown.Add(v.message.data));
		return bubble;
	}

	[Fact]
	public void PostedMessagesAreShownOneAtATimeInASharedView()
	{
		var tips = new GameObject("Tips").AddComponent<MessageBoard>();
		var news = new GameObject("News").AddComponent<MessageBoard>();
		var runs = new List<string>();
		var viewer = Viewer("Tips", runs);
		viewer.messageDelay = 0.5f;
		var shown = new List<object>();
		var bubble = Bubble(viewer, shown);
		viewer.gameObject.SetActive(true);
		var trigger = new GameObject("OnTip").AddComponent<MessagePostedTrigger>();
		trigger.boardName = "Tips";
		var posted = new List<object>();
		trigger.onMessagePosted.AddListener(m => posted.Add(m.data));

		tips.Post(new Message("tip", "one"));
		tips.Post(new Message("tip", "two"));
		news.Post(new Message("news", "headline"));
		tips.Post(new Message("tip", "three"));
		// The trigger reports only posts to the board named "Tips"; the post to News does not
		// reach it.
		Assert.Equal(new[] { "one", "two", "three" }, posted);
		Assert.Equal(new[] { "start" }, runs);
		// The viewer has already taken "one" off the board, leaving two of the three posts.
		Assert.Equal(2, tips.messages.Count);
		// messageDelay 0.5 holds the first message back: nothing is shown at 0.4 s, "one" is shown
		// by 0.6 s, and it stays until its view is hidden.
		StandIn.Run(0.4f);
		Assert.Empty(shown);
		StandIn.Run(0.2f);
		Assert.Equal(new[] { "one" }, shown);
		StandIn.Run(2f);
		Assert.Equal(new[] { "one" }, shown);

		for (int i = 0; i < 2; i++)
		{
			bubble.Hide();
			StandIn.Run(0.6f);
		}
		Assert.Equal(new[] { "one", "two", "three" }, shown);
		Assert.Equal(new[] { "start" }, runs);
		// Hiding the last message while the board is empty ends the run with onFinish. The message
		// on News is never touched.
		bubble.Hide();
		Assert.Equal(new[] { "start", "finish" }, runs);
		Assert.False(viewer.showing);
		Assert.Single(news.messages);
	}

	[Fact]
	public void ResourceMessageLoadsItsPrefabAndEndsWhenItsToggleIsSet()
	{
		var prefab = StandIn.CreatePrefab("Tutorial");
		prefab.AddComponent<Toggle>();
		StandIn.RegisterResource("Tips/Tutorial", prefab);
		var board = new GameObject("Tips").AddComponent<MessageBoard>();
		var runs = new List<string>();
		var viewer = Viewer("Tips", runs);
		viewer.viewPrefabs = new MessageView[] { StandIn.CreatePrefab("ResourceView").AddComponent<ResourceMessageView>() };
		viewer.gameObject.SetActive(true);

		// The first post's data is not a ResourceProxy, so it only logs a warning. The second post
		// loads the registered prefab and instantiates it as "Tutorial(Clone)" on a later frame.
		board.Post(new Message("tutorial", "not a resource"));
		board.Post(new Message("tutorial", new ResourceProxy { path = "Tips/Tutorial" }));
		StandIn.Frame();
		Assert.Contains(Lines, l => l.StartsWith("Warning: ResourceProxy for message is null"));
		StandIn.Frame();
		var tutorial = GameObject.Find("Tutorial(Clone)");
		Assert.NotNull(tutorial);
		Assert.True(viewer.showing);
		StandIn.Run(1f);
		Assert.Equal(new[] { "start" }, runs);

		// Setting the clone's Toggle ends the message at once, and with an empty board the run
		// finishes within the same call.
		tutorial.GetComponent<Toggle>().SetTrue();
		Assert.Equal(new[] { "start", "finish" }, runs);
		Assert.False(viewer.showing);
	}

	[Fact]
	public void NextAndAMessageShownOverAnotherAdvanceOneMessageAtATime()
	{
		var tips = new GameObject("Tips").AddComponent<MessageBoard>();
		var runs = new List<string>();
		var viewer = Viewer("Tips", runs);
		var shown = new List<object>();
		var bubble = Bubble(viewer, shown);
		viewer.gameObject.SetActive(true);
		foreach (var tip in new[] { "one", "two", "three", "four" }) tips.Post(new Message("tip", tip));
		StandIn.Frame();

		// ShowNextMessage replaces "one" with "two". ShowMessage shows "urgent" without taking
		// anything from the board, and hiding it then brings "three" from the board, leaving only
		// "four".
		viewer.ShowNextMessage();
		StandIn.Frame();
		viewer.ShowMessage(new Message("tip", "urgent"));
		StandIn.Frame();
		bubble.Hide();
		StandIn.Frame();
		Assert.Equal(new[] { "one", "two", "urgent", "three" }, shown);
		Assert.Single(tips.messages);
		viewer.ShowNextMessage();
		StandIn.Frame();
		// The last call finds the board empty and finishes the run instead of showing anything.
		viewer.ShowNextMessage();
		Assert.Equal(new[] { "one", "two", "urgent", "three", "four" }, shown);
		Assert.Equal(new[] { "start", "finish" }, runs);
		Assert.False(viewer.showing);
	}

	[Fact]
	public void TheViewersOwnHideMovesOnToTheNextMessage()
	{
		var hints = new GameObject("Hints").AddComponent<MessageBoard>();
		var runs = new List<string>();
		var viewer = Viewer("Hints", runs);
		viewer.messageDelay = 0.2f;
		var shown = new List<object>();
		var bubble = Bubble(viewer, shown);
		viewer.gameObject.SetActive(true);
		foreach (var hint in new[] { "first", "second", "third" }) hints.Post(new Message("hint", hint));
		StandIn.Run(0.3f);

		// Hiding the view and the viewer's own HideMessage both advance to the next message after
		// the 0.2 s delay.
		bubble.Hide();
		StandIn.Run(0.3f);
		viewer.HideMessage();
		StandIn.Run(0.3f);
		Assert.Equal(new[] { "first", "second", "third" }, shown);
		bubble.Hide();
		Assert.Equal(new[] { "start", "finish" }, runs);
		Assert.False(viewer.running);
		Assert.Empty(hints.messages);
	}
}
