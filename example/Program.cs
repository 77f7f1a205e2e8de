// The start: does the host's part of Unity. It builds the objects that the game's scene holds, with
// their fields linked as the scene links them, runs frames, and turns typed commands into input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using HideSeek;
using Sylevik.Core;
using Sylevik.Scenes;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = args.Length > 1 && args[0] == "--data" ? args[1]
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sylevik-example");
		StandIn.PersistentDataPath = data;
		StandIn.SetScreenSize(1024, 768);
		Console.WriteLine("Save data in " + data);

		Scene.Build();
		StandIn.Frame();

		string line;
		while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
		{
			var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				case "wait": StandIn.Run(Number(words, 1, 1f)); break;
				case "key": StandIn.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); StandIn.Run(0.1f); break;
				case "screen": PrintScreen(); break;
				case "quit": return 0;
				default: Console.WriteLine("Commands: wait S, key NAME, screen, quit"); break;
			}
		}
		if (StandIn.QuitRequested) Console.WriteLine("The game has quit.");
		return 0;
	}

	static float Number(string[] words, int index, float fallback)
	{
		return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;
	}

	static void PrintScreen()
	{
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
			Console.WriteLine("[" + text.name + "] " + text.text);
		var stats = Locator.Get<HideSeekStats>();
		if (stats != null)
			Console.WriteLine("stats: games " + stats.totalGamesCompleted + ", search time " + stats.totalSearchTime.ToString("0.0", CultureInfo.InvariantCulture)
				+ "s, fastest " + stats.fastestSearchTime.ToString("0.0", CultureInfo.InvariantCulture) + "s, chosen "
				+ string.Join(", ", stats.chosenOneCounts.Select(p => p.Key + " x" + p.Value)));
		Console.WriteLine("seeker: " + (Lumpy.theChosenOne != null ? Lumpy.theChosenOne.characterName : "none"));
	}
}

/// <summary>
/// The objects of the game's scene, as Unity would load them.
/// </summary>
public static class Scene
{
	public static void Build()
	{
		// The bootstrap: the service provider with the objects it is linked to.
		var root = new GameObject("Services");
		root.SetActive(false);
		var provider = root.AddComponent<HideSeekServiceProvider>();
		provider.viewProvider = Child(root, "ViewProvider").AddComponent<ViewProvider>();
		provider.statsFile = Child(root, "StatsFile").AddComponent<HideSeekStatsFile>();
		provider.statsFile.fileName = "hideseek_stats.dat";
		provider.playerSaveData = Child(root, "PlayerSaveData").AddComponent<PlayerPrefsSaveData>();
		var deviceGroups = StandIn.CreatePrefab("DeviceGroups").AddComponent<DeviceGroups>();
		deviceGroups.groups = new[] {
			new DeviceGroup { name = "Android", platforms = new System.Collections.Generic.List<RuntimePlatform> { RuntimePlatform.Android } },
			new DeviceGroup { name = "Desktop", platforms = new System.Collections.Generic.List<RuntimePlatform> { RuntimePlatform.LinuxPlayer, RuntimePlatform.WindowsPlayer, RuntimePlatform.OSXPlayer } },
		};
		provider.deviceGroups = deviceGroups;
		root.SetActive(true);

		// The back button quits the game when nothing else is on its stack.
		var quit = new GameObject("QuitOnBack").AddComponent<AndroidBackTrigger>();
		quit.quitApp = true;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
