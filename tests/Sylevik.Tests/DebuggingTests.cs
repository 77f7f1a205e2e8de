/*
 * Exercises the on-screen debug console, which gathers Unity log messages into one shared list and
 * draws each as a coloured label, along with the DebugLog, DebugObject and DebugGraph helpers.
 * StandIn.Labels holds the labels drawn in the last frame, and Lines holds what was logged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sylevik.Debugging;
using UnityEngine;
using Xunit;

public class DebuggingTests : GameTest
{
	public DebuggingTests()
	{
		// The console keeps its lines in a static list, which a new launch starts empty.
		((List<DebugSimpleConsole.Log>)typeof(DebugSimpleConsole).GetField("logs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	static DebugSimpleConsole Console(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		var console = go.AddComponent<DebugSimpleConsole>();
		go.SetActive(true);
		return console;
	}

	/// <summary>
	/// Texts of the labels drawn in the last frame, in draw order.
	/// </summary>
	static string[] Shown() { return StandIn.Labels.Select(l => l.Key).ToArray(); }

	[Fact]
	public void ConsoleShowsTheLoggedLinesInTheirColoursUntilTheyExpire()
	{
		var console = Console("Console");
		Debug.Log("hello");
		Debug.LogWarning("careful");
		Debug.LogError("broken");
		StandIn.Frame();
		Assert.Equal(new[] { "hello", "careful", "broken" }, Shown());
		Assert.Equal(new[] { console.infoColor, console.warningColor, console.errorColor }, StandIn.Labels.Select(l => l.Value));

		console.warnings = false;
		StandIn.Frame();
		// Turning warnings off hides the warning line but keeps the others.
		Assert.Equal(new[] { "hello", "broken" }, Shown());

		// By 7.1 seconds every line has expired.
		StandIn.Run(7.1f);
		Assert.Empty(Shown());
	}

	[Fact]
	public void BackQuoteTurnsTheConsoleOffAndItStaysOff()
	{
		Console("Console");
		Debug.Log("hello");
		StandIn.PressKey(KeyCode.BackQuote);
		StandIn.Frame();
		Assert.Empty(Shown());
		// The off state is kept in PlayerPrefs, so a console made later also starts off.
		Assert.Equal(0, PlayerPrefs.GetInt("DebugSimpleConsoleEnabled"));

		Console("Another console");
		Debug.Log("again");
		StandIn.Frame();
		Assert.Empty(Shown());
	}

	[Fact]
	public void TwoConsolesKeepEachLineOnce()
	{
		Console("Console");
		Console("Second console");
		Debug.Log("hello");
		StandIn.Frame();
		// Both consoles draw the one shared list, giving two labels rather than four.
		Assert.Equal(new[] { "hello", "hello" }, Shown());
	}

	[Fact]
	public void DebugLogAndDebugObjectDoTheirJobs()
	{
		var go = new GameObject("Logger");
		var debugLog = go.AddComponent<DebugLog>();
		debugLog.message = "ready";
		debugLog.LogMessage();
		debugLog.level = Log.Level.Warning;
		debugLog.LogValue("score", 3, 4);
		debugLog.LogMessage("lost", Log.Level.Error);
		debugLog.LogObject(go);
		// A message at the default level has no prefix and other levels prefix their name. Values
		// are joined by spaces, and an object logs as its ToString.
		Assert.Equal(new[] { "ready", "Warning: score 3 4", "Error: lost", "Warning: Logger (UnityEngine.GameObject)" }, Lines);

		var marker = new GameObject("EditorOnly");
		marker.SetActive(false);
		marker.AddComponent<DebugObject>();
		marker.SetActive(true);
		// DebugObject destroys its object on activation, and Unity's == reports a destroyed object
		// as null.
		Assert.True(marker == null);
	}

	[Fact]
	public void DebugGraphKeepsItsNewestSamples()
	{
		var graph = new DebugGraph { steps = 3, max = 1f };
		foreach (var v in new[] { 0.5f, 0.2f, 1.5f, 0.3f })
			graph.Add(v);
		Assert.Equal(new[] { 0.3f, 1.5f, 0.2f }, graph.values);
		Assert.Equal(1.5f, graph.max);
		Assert.Equal(0f, graph.min);
		graph.Draw();
	}
}
