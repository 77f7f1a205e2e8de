/*
 * Plays a two-character hide-and-seek round and checks that the end-of-game recorder counts it,
 * times the search and saves the stats, which a later launch loads back. A game that ends with no
 * chosen seeker is only logged as a warning.
 */
using HideSeek;
using Sylevik.Core;
using UnityEngine;
using Xunit;

public class EndGameStatsTests : GameTest
{
	/// <summary>
	/// Builds the character inactive so all its components are in place, with random wandering
	/// turned off, before it activates.
	/// </summary>
	static Lumpy NewLumpy(string characterName)
	{
		var go = new GameObject(characterName);
		go.SetActive(false);
		go.AddComponent<NavMeshAgent>();
		go.AddComponent<NavToRandomPoint>().playOnStart = false;
		var lumpy = go.AddComponent<Lumpy>();
		lumpy.characterName = characterName;
		lumpy.bodyCollider = go.AddComponent<SphereCollider>();
		go.SetActive(true);
		return lumpy;
	}

	[Fact]
	public void FinishedGameIsCountedAndSaved()
	{
		Scene.Build();
		new GameObject("EndGame").AddComponent<EndGameHandler>().endGameDuration = 1f;
		var seeker = NewLumpy("Red");
		var hider = NewLumpy("Blue");
		StandIn.Frame();

		seeker.OnSelected();
		seeker.BeginSearch();
		StandIn.Run(2f);
		hider.BecomeFound();
		StandIn.Run(0.5f);

		var stats = Locator.Get<HideSeekStats>();
		Assert.Equal(1, stats.totalGamesCompleted);
		// The search runs from BeginSearch to BecomeFound, which spans the 2 second run.
		Assert.InRange(stats.lastSearchTime, 1.9f, 2.2f);
		Assert.Equal(stats.lastSearchTime, stats.totalSearchTime);
		Assert.Equal(stats.totalSearchTime, stats.fastestSearchTime);
		Assert.Equal(1, stats.chosenOneCounts["Red"]);

		// The next launch reads the game back from the file.
		Restart();
		Scene.Build();
		Locator.Get<HideSeekStatsFile>().Load();
		Assert.Equal(1, Locator.Get<HideSeekStats>().totalGamesCompleted);
		Assert.Equal(1, Locator.Get<HideSeekStats>().chosenOneCounts["Red"]);
	}

	[Fact]
	public void GameEndingWithoutSeekerOnlyWarns()
	{
		Scene.Build();
		// Sends the end message straight to the recorder, with no lumpy ever selected.
		Locator.Get<HideSeekStatsRecorder>().SendMessage("OnGameWillEnd", 1f);
		Assert.Contains("Warning: Could not record end of game stats, no lumpy was chosen", Lines);
		Assert.Equal(0, Locator.Get<HideSeekStats>().totalGamesCompleted);
	}
}
