using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using HideSeek;
using Sylevik.Core;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with its own save folder. Restart() is a new launch of
/// the game: the engine and the game's static state are cleared, the saved files stay.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter log = new StringWriter();
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "sylevik-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Restart();
		UnityEngine.Random.InitState(1);
	}

	protected void Restart()
	{
		StandIn.Reset();
		StandIn.Output = log;
		StandIn.PersistentDataPath = dataPath;
		typeof(HideSeekServiceProvider).GetField("provided", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Lumpy.theChosenOne = null;
		Lumpy.congaLine.Clear();
		((System.Collections.IDictionary)typeof(Locator).GetField("services", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		((System.Collections.IDictionary)typeof(Sylevik.Audio.AudioManager).GetField("_instances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		((System.Collections.IDictionary)typeof(Sylevik.UserInput.TouchHandler).GetField("_handlers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		((System.Collections.IList)typeof(Sylevik.UserInput.TouchHandler).GetField("sortedPriorities", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		Sylevik.UserInput.TouchHandler.touches.Clear();
	}

	public void Dispose()
	{
		StandIn.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	/// <summary>The lines the game logged since the test began.</summary>
	protected string[] Lines { get { return log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries); } }
}
