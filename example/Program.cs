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
	/// <summary>
	/// Reads options, builds the services and then the game scene, and runs one frame. It then
	/// turns each input line into a command until the game asks to quit or input ends, and returns
	/// 0 in every case.
	/// </summary>
	public static int Main(string[] args)
	{
		// The default save folder is sylevik-example under the user's local application data;
		// --data replaces it.
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sylevik-example");
		// Options come in pairs, so a final option without a value is ignored, as is any unknown
		// flag together with its value. --platform parses the name without regard to case, and an
		// unknown name throws.
		for (int i = 0; i + 1 < args.Length; i += 2)
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--platform") StandIn.SetPlatform((RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true));
		// Both are set before Scene.Build creates the stats file and save data components.
		StandIn.PersistentDataPath = data;
		StandIn.SetScreenSize(1024, 768);
		Console.WriteLine("Save data in " + data);

		// The services are built first; the game scene comes after them.
		Scene.Build();
		GameScene.Build();
		StandIn.Frame();

		string line;
		// Ends when the game requests a quit or standard input closes.
		while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Splits on spaces with empty parts dropped, so blank lines are skipped and extra
			// spaces do not matter.
			var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				// Runs for the given seconds, 1 by default. The other input commands also run a
				// short time afterwards so the game can react.
				case "wait": StandIn.Run(Number(words, 1, 1f)); break;
				// Key names parse without regard to case; a missing or unknown name throws.
				case "key": StandIn.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); StandIn.Run(0.1f); break;
				case "button": StandIn.PressButton(words[1]); StandIn.Run(0.1f); break;
				case "tap":
				case "press":
					// GameObject.Find returns only active objects, so an object that is hidden
					// cannot be tapped by name.
					var target = GameObject.Find(words[1]);
					if (target == null) { Console.WriteLine("No active object named " + words[1]); break; }
					StandIn.Tap(StandIn.ScreenPointOf(target));
					StandIn.Run(0.1f);
					break;
				// Screen coordinates, each 0 when left out.
				case "tapat": StandIn.Tap(new Vector2(Number(words, 1, 0f), Number(words, 2, 0f))); StandIn.Run(0.1f); break;
				case "drag":
				case "swipe":
					var middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
					// DX and DY give the whole movement, centred on the screen. On the 1024 by 768
					// screen, swipe 200 0 goes from (412, 384) to (612, 384).
					var half = new Vector2(Number(words, 1, 0f), Number(words, 2, 0f)) / 2f;
					if (words[0] == "drag") StandIn.Drag(middle - half, middle + half);
					else StandIn.Swipe(middle - half, middle + half);
					StandIn.Run(0.5f);
					break;
				case "screen": PrintScreen(); break;
				// Returns at once, so the closing message below is not printed for this command.
				case "quit": Application.Quit(); return 0;
				default: Console.WriteLine("Commands: wait S, tap NAME, tapat X Y, drag DX DY, swipe DX DY, press NAME, key NAME, button NAME, screen, quit"); break;
			}
		}
		// Printed only when the game itself asked to quit.
		if (StandIn.QuitRequested) Console.WriteLine("The game has quit.");
		return 0;
	}

	static string Flat(Vector3 v)
	{
		// Keeps x and z only, with one decimal: (3.14, 5, -1.06) prints as (3.1, -1.1).
		return "(" + v.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + v.z.ToString("0.0", CultureInfo.InvariantCulture) + ")";
	}

	static string Flat2(Vector2 v)
	{
		// Two decimals and no parentheses; callers add them.
		return v.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + v.y.ToString("0.00", CultureInfo.InvariantCulture);
	}

	static string Voice(Lumpy lumpy)
	{
		var voice = lumpy.GetComponent<LumpyAudioStatePlayer>();
		// Empty unless the character has a voice player that is playing, in which case it names
		// the player's state.
		return voice != null && voice.audioSource.isPlaying ? ", voice " + voice.state : "";
	}

	static float Number(string[] words, int index, float fallback)
	{
		// Uses the invariant culture, so a dot is the decimal mark. A word that is not a number
		// throws.
		return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;
	}

	static void PrintScreen()
	{
		// FindObjectsOfType returns active objects only, so hidden texts are not listed.
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
			Console.WriteLine("[" + text.name + "] " + text.text);
		var stats = Locator.Get<HideSeekStats>();
		if (stats != null)
			Console.WriteLine("stats: games " + stats.totalGamesCompleted + ", search time " + stats.totalSearchTime.ToString("0.0", CultureInfo.InvariantCulture)
				+ "s, fastest " + stats.fastestSearchTime.ToString("0.0", CultureInfo.InvariantCulture) + "s, chosen "
				+ string.Join(", ", stats.chosenOneCounts.Select(p => p.Key + " x" + p.Value)) + "; collected " + stats.collectibleCounts.Count(p => p.Value > 0) + "/26");
		var theme = Locator.Get<ThemeController>();
		Console.WriteLine("state: " + GameUIElement.currentState + ", theme: " + (theme != null ? theme.theme : "none")
			+ ", seeker: " + (Lumpy.theChosenOne != null ? Lumpy.theChosenOne.characterName : "none"));
		foreach (var lumpy in Lumpy.all)
			Console.WriteLine(lumpy.name + " at " + Flat(lumpy.transform.position) + (lumpy.isTheChosenOne ? (lumpy.searching ? " searching" : " counting") : "")
				+ (lumpy.hiding ? " hiding" + (lumpy.hidingSpot != null ? " at " + lumpy.hidingSpot.name : "") : "") + (lumpy.following ? " following" : "")
				+ Voice(lumpy) + (lumpy.GetComponentInChildren<Hat>().GetComponent<Renderer>().enabled ? ", wearing a hat" : "")
				+ (lumpy.searchRing.activeSelf ? ", search ring shown" : ""));
		var rig = Locator.Get<HideAndSeekCamera>();
		if (rig != null)
			Console.WriteLine("camera at " + Flat(rig.transform.position) + ", turned " + rig.rotator.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture) + " degrees");
		var hints = UnityEngine.Object.FindObjectOfType<HideSeekHints>();
		// Prints only a visible arrow, giving its anchorMin as its place in screen fractions.
		if (hints != null && hints.GetComponent<CanvasGroup>().alpha > 0f)
		{
			var arrow = (RectTransform)hints.transform;
			Console.WriteLine("hint arrow at (" + Flat2(arrow.anchorMin) + ") of the screen" + (hints.currentLumpy != null ? ", pointing at " + hints.currentLumpy.name : "")
				+ ", alpha " + hints.GetComponent<CanvasGroup>().alpha.ToString("0.00", CultureInfo.InvariantCulture));
		}
		var popup = UnityEngine.Object.FindObjectOfType<HideSeekCollectiblePopup>();
		// Names the popup's first child, when it has one.
		if (popup != null && popup.transform.childCount > 0)
			Console.WriteLine("popup: " + popup.transform.GetChild(0).name);
		var menu = UnityEngine.Object.FindObjectOfType<HideSeekCollectibleManager>();
		if (menu != null)
		{
			var icons = UnityEngine.Object.FindObjectsOfType<HideSeekCollectibleIcon>();
			// The panel counts as open while its slide object is active. Icons with no material
			// are counted as in colour.
			Console.WriteLine("collectibles button " + (menu.toggleButton.gameObject.activeSelf ? "shown" : "hidden") + ", panel "
				+ (menu.toggleButton.rect.gameObject.activeSelf ? "open " + menu.toggleButton.rect.onScreen.ToString("0.00", CultureInfo.InvariantCulture) + " (" + icons.Count(i => i.GetComponent<Image>().material == null) + " icons in colour)" : "closed"));
		}
		// The cursor is printed only on the tvOS player.
		if (Application.platform == RuntimePlatform.tvOS)
			Console.WriteLine("cursor at (" + Flat2(CursorStandaloneInputModule.cursorPosition) + ")");
		var music = UnityEngine.Object.FindObjectOfType<LumpyMusicController>();
		if (music != null && music.GetComponent<AudioSource>().isPlaying)
			Console.WriteLine("music: " + music.GetComponent<AudioSource>().clip.name);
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
		// Unity holds back Awake and OnEnable for components on an inactive object, so the
		// provider first wakes when the root is activated below, with all its links already in
		// place.
		root.SetActive(false);
		var provider = root.AddComponent<HideSeekServiceProvider>();
		provider.viewProvider = Child(root, "ViewProvider").AddComponent<ViewProvider>();
		provider.statsFile = Child(root, "StatsFile").AddComponent<HideSeekStatsFile>();
		provider.statsFile.fileName = "hideseek_stats.dat";
		provider.playerSaveData = Child(root, "PlayerSaveData").AddComponent<PlayerPrefsSaveData>();
		// DeviceGroups sits on a separate prefab object, not under Services.
		var deviceGroups = StandIn.CreatePrefab("DeviceGroups").AddComponent<DeviceGroups>();
		// Two groups: Android alone, and the Linux, Windows and macOS players as Desktop. Every
		// other platform, tvOS among them, is in neither.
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
		// Passing false keeps the new object's default local position, rotation and scale, so it
		// sits at the parent's origin.
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
