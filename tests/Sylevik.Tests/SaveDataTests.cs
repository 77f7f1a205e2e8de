/*
 * Checks that hide-and-seek stats saved by HideSeekStatsFile come back after a simulated restart,
 * and that Load with no saved file keeps what is in memory. It also checks that
 * SaveDataUtils.GetCopy gives a copy that shares no counts with its source, and that
 * PlayerPrefsSaveData keeps collectible counts and tutorial flags across launches. Each check
 * writes through one component and calls the base's Restart. It then reads back through a newly
 * added component, so values can only come from storage.
 */
using System.Collections.Generic;
using System.IO;
using HideSeek;
using Sylevik.SaveData;
using UnityEngine;
using Xunit;

public class SaveDataTests : GameTest
{
	HideSeekStatsFile NewStatsFile()
	{
		var file = new GameObject("StatsFile").AddComponent<HideSeekStatsFile>();
		// Save writes under dataPath with this name, which the File.Exists check relies on.
		file.fileName = "stats.dat";
		return file;
	}

	[Fact]
	public void StatsFileReadsBackAfterRestart()
	{
		var file = NewStatsFile();
		// Reset runs before any write, and stats is the same object as file.data, so the changes
		// below are what Save stores.
		file.Reset();
		var stats = file.data;
		stats.totalGamesCompleted = 3;
		stats.totalSearchTime = 95.5f;
		stats.fastestSearchTime = 21.25f;
		stats.IncrementChosenOneCount("Red");
		stats.IncrementChosenOneCount("Red");
		stats.IncrementCollectibleCount("duck");
		file.Save();
		Assert.True(File.Exists(Path.Combine(dataPath, "stats.dat")));

		Restart();
		file = NewStatsFile();
		file.Load();
		Assert.Equal(3, file.data.totalGamesCompleted);
		Assert.Equal(95.5f, file.data.totalSearchTime);
		Assert.Equal(21.25f, file.data.fastestSearchTime);
		Assert.Equal(new Dictionary<string, int> { { "Red", 2 } }, file.data.chosenOneCounts);
		Assert.Equal(1, file.data.GetCollectibleCount("duck"));

		// Loading again replaces the counts rather than adding them twice.
		file.Load();
		Assert.Equal(2, file.data.chosenOneCounts["Red"]);
	}

	[Fact]
	public void MissingFileLeavesDataAsItWas()
	{
		var file = NewStatsFile();
		file.Reset();
		file.data.totalGamesCompleted = 4;
		// Nothing was saved in this test, so the 4 set after Reset must survive this Load.
		file.Load();
		Assert.Equal(4, file.data.totalGamesCompleted);
	}

	[Fact]
	public void CopyIsEqualAndSeparate()
	{
		var stats = new HideSeekStats { totalGamesCompleted = 2, fastestSearchTime = 9f };
		stats.IncrementChosenOneCount("Blue");
		var copy = SaveDataUtils.GetCopy<HideSeekStats>(stats);
		Assert.NotSame(stats, copy);
		Assert.Equal(2, copy.totalGamesCompleted);
		Assert.Equal(9f, copy.fastestSearchTime);
		// Only the copy is incremented to 2 while the source stays at 1, which shows the counts
		// dictionary itself was copied.
		copy.IncrementChosenOneCount("Blue");
		Assert.Equal(1, stats.chosenOneCounts["Blue"]);
		Assert.Equal(2, copy.chosenOneCounts["Blue"]);
	}

	[Fact]
	public void PlayerPrefsDataLastsAcrossLaunches()
	{
		var save = new GameObject("Save").AddComponent<PlayerPrefsSaveData>();
		save.IncrementCollectibleCount("duck");
		save.IncrementCollectibleCount("duck");
		save.Save();
		save.SetSwipeTutorial();

		// There are two more launches, and each one saves again what it loaded, so saving loaded
		// data must not double the duck count of 2.
		for (int launch = 2; launch <= 3; launch++)
		{
			Restart();
			save = new GameObject("Save").AddComponent<PlayerPrefsSaveData>();
			save.LoadData();
			Assert.Equal(2, save.GetCollectibleCount("duck"));
			Assert.True(save.swipeTutorialHasPlayed);
			Assert.False(save.tapTutorialHasPlayed);
			save.Save();
		}

		// Collectibles stored in another shape are logged; the tutorial flags still load.
		PlayerPrefs.SetString(PlayerPrefsSaveData.COLLECTIBLES_KEY, "[1]");
		// No LoadData call follows, so the flag check relies on the component reading PlayerPrefs
		// as it is added.
		save = new GameObject("Save").AddComponent<PlayerPrefsSaveData>();
		Assert.True(save.swipeTutorialHasPlayed);
		Assert.Contains(Lines, l => l.Contains("Error getting PlayerPrefsSaveData collectibleData"));
	}
}
