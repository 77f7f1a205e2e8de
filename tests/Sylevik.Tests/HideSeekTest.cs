using System.Linq;
using System.Reflection;
using HideSeek;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The example's hide-and-seek scene, played through taps, drags and presses.
/// </summary>
public abstract class HideSeekTest : GameTest
{
	/// <summary>A launch of the game: its static flags start as a new process has them, then the scene loads.</summary>
	protected void Launch(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Restart();
		StandIn.SetPlatform(platform);
		typeof(HideSeekCollectible).GetField("statsLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		HideSeekCollectible.isCollectible = false;
		typeof(Hat).GetField("_hatsEnabled", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		CursorStandaloneInputModule.cursorPosition = Vector2.zero;
		Scene.Build();
		GameScene.Build();
		StandIn.Frame();
	}

	protected static void Tap(string name)
	{
		StandIn.Tap(StandIn.ScreenPointOf(GameObject.Find(name)));
		StandIn.Run(0.1f);
	}

	protected static Lumpy Character(string name) { return Lumpy.all.First(l => l.characterName == name); }
	protected static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	protected static void PlayToCharacterSelect()
	{
		Tap("PlayButton");
		StandIn.Run(4.5f);
	}

	protected static void PlayToSearch(string seeker)
	{
		PlayToCharacterSelect();
		Tap("lumpy_" + seeker);
		StandIn.Run(11f);
	}
}
