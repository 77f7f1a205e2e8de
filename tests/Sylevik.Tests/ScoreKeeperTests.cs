/*
 * Covers the score-keeper layer: typed properties that a ScoreKeeperBase subclass creates under
 * string identifiers and stores in its Data. It also covers derived min, max, average and
 * collective properties, objectives built from ObjectiveDefinition and combined in ObjectiveGroup,
 * and achievements that follow a keeper. Data registered under a name can be read through dotted
 * property paths. Most checks write through a property, then read back through the property, Data,
 * or an objective's Check and GetPercentComplete.
 */
using System.Collections.Generic;
using System.Globalization;
using Sylevik;
using Sylevik.ScoreKeeper;
using UnityEngine;
using Xunit;

public class ScoreKeeperTests : GameTest
{
	/// <summary>A keeper as a game would write one: its properties made in the constructor.</summary>
	class Keeper : ScoreKeeperBase
	{
		public readonly IProperty<int> Score;
		public readonly IProperty<long> Coins;
		public readonly IProperty<float> Speed;
		public readonly IProperty<double> Distance;
		public readonly IProperty<string> Player;
		public readonly IProperty<double> Shortest, Longest;
		public readonly IResettableProperty<double> AverageDistance;
		public readonly FloatCollectiveProperty Multiplier;

		public Keeper()
		{
			// Shortest, Longest and AverageDistance are made on Distance, so each write to
			// Distance updates them. Multiplier starts from a base of 2.
			Score = CreateIntProperty("score");
			Coins = CreateLongProperty("coins");
			Speed = CreateFloatProperty("speed");
			Distance = CreateDoubleProperty("distance");
			Player = CreateStringProperty("player");
			Shortest = CreateMinValueProperty(Distance, "shortest");
			Longest = CreateMaxValueProperty(Distance, "longest");
			AverageDistance = CreateAverageProperty(Distance, "averageDistance");
			Multiplier = CreateFloatCollectiveProperty("multiplier", 2f);
		}

		public IProperty<int> Duplicate() { return CreateIntProperty("score"); }
	}

	static ObjectiveDefinition Def(ValueType type, string property, string condition, string a, string b = null)
	{
		// Targets are strings read according to the value type. subObjectives starts empty so a
		// group definition can have children added.
		return new ObjectiveDefinition { type = type, propertyName = property, conditionType = condition, targetValueA = a, targetValueB = b, subObjectives = new List<ObjectiveDefinition>() };
	}

	[Fact]
	public void TestScoreKeeperLogsScoresStatsAndMultiplier()
	{
		var go = new GameObject("Test");
		// The object stays inactive until the achievement is assigned, so the component wakes with
		// it in place.
		go.SetActive(false);
		var test = go.AddComponent<TestScoreKeeper>();
		test.achievement = ScriptableObject.CreateInstance<Achievement>();
		test.achievement.objectives = new List<ObjectiveDefinition> { Def(ValueType.Int, "maxScore", "GreaterThanOrEqual", "140") };
		go.SetActive(true);
		StandIn.Frame();

		var lines = string.Join("\n", Lines);
		Assert.Contains("Score changed to 12\nScore changed to 18\nScore changed to 70\nScore changed to 1\nScore changed to 8", lines);
		Assert.Contains("Mulitplier = 1\nMulitplier = 2\nMulitplier = -1\nMulitplier = -2", lines);
		// The logged figures follow the five scores 12, 18, 70, 1 and 8. The average is 109 / 5 =
		// 21.8, the min 1 and the max 70, and progress toward maxScore is 70 / 140 = 0.5.
		Assert.Contains("Score: 8\nAverage Score: 21.8\nMin Score: 1\nMax Score: 70\nAchievement Progress: 0.5", lines);

		// Update raises the score each frame, and the lap time follows the clock.
		StandIn.Frame();
		// One more frame moves the score from the last logged 8 to 10.
		Assert.Contains("Score changed to 10", Lines);
		Object.Destroy(go);
		StandIn.Frame();
		Assert.Contains("Time: " + Time.time, Lines);
	}

	[Fact]
	public void PropertiesStoreValuesAndReportOldAndNew()
	{
		var keeper = new Keeper();
		var changes = new List<string>();
		keeper.Coins.onWillChange += (o, n) => changes.Add("coins " + o + ">" + n);
		keeper.Player.onWillChange += (o, n) => changes.Add("player " + o + ">" + n);
		// onWillChange gets the old and new values. By the time onChange runs, Value already holds
		// the new one, since the handler reads it.
		keeper.Player.onChange += n => changes.Add("player now " + keeper.Player.Value);

		// 5000000000 is past int's range, so this checks that the long property keeps it whole in
		// Data.
		keeper.Coins.Value = 5000000000L;
		keeper.Player.Value = "Red";
		// Writing the same string again raises no events, and Speed has no handlers, so changes
		// holds just three entries.
		keeper.Player.Value = "Red";
		keeper.Speed.Value = 1.5f;
		Assert.Equal(new[] { "coins 0>5000000000", "player >Red", "player now Red" }, changes);
		Assert.Equal(5000000000L, keeper.Data.Get(new Identifier<long>("coins")));
		Assert.Equal(1.5f, keeper.GetProperty<float>("speed").Value);

		// While locked, writes are dropped.
		keeper.Score.lockStat = true;
		keeper.Score.Value = 3;
		Assert.Equal(0, keeper.Score.Value);

		// Creating a property with an identifier already in use returns null and logs an error
		// instead of replacing it.
		Assert.Null(keeper.Duplicate());
		Assert.Contains("Error: Property with identifier 'score' already exists!", Lines);
	}

	[Fact]
	public void MinMaxAndAverageFollowTheirProperty()
	{
		var keeper = new Keeper();
		foreach (var d in new[] { 30.0, 50.0, 10.0 }) keeper.Distance.Value = d;
		Assert.Equal(10.0, keeper.Shortest.Value);
		Assert.Equal(50.0, keeper.Longest.Value);
		// Distance took 30, 50 and 10, so the min is 10, the max 50 and the average (30 + 50 + 10)
		// / 3 = 30.
		Assert.Equal(30.0, keeper.AverageDistance.Value, 9);
		Assert.Equal(50.0, keeper.Data.Get(new Identifier<double>("longest")));

		// After a reset the next sample is the whole average.
		keeper.AverageDistance.Reset();
		keeper.Distance.Value = 70.0;
		Assert.Equal(70.0, keeper.AverageDistance.Value);
	}

	[Fact]
	public void CollectiveAndLayeredPropertiesCombineTheirParts()
	{
		var keeper = new Keeper();
		var multiplier = keeper.Multiplier;
		var add = new FloatCollectivePropertyOperation { type = FloatCollectivePropertyOperation.Type.Add, val = 3f, name = "add" };
		var times = new FloatCollectivePropertyOperation { type = FloatCollectivePropertyOperation.Type.Multiply, val = 10f, name = "times" };
		var cap = new FloatCollectivePropertyOperation { type = FloatCollectivePropertyOperation.Type.Min, val = 40f, name = "cap" };
		add.Apply(multiplier);
		times.Apply(multiplier);
		// Operations apply in order from the base 2: (2 + 3) × 10 = 50, then Min with 40 caps it
		// at 40, and Data holds the result.
		Assert.Equal(50f, multiplier.Value);
		cap.Apply(multiplier);
		Assert.Equal(40f, multiplier.Value);
		Assert.Equal(40f, keeper.Data.Get(new Identifier<float>("multiplier")));

		// Re-applying a name keeps its place; removing takes it out.
		add.type = FloatCollectivePropertyOperation.Type.Subtract;
		add.Apply(multiplier);
		cap.Remove(multiplier);
		// Add turned to Subtract keeps its first place, and cap is gone: (2 − 3) × 10 = −10. With
		// base 4 it becomes (4 − 3) × 10 = 10.
		Assert.Equal(-10f, multiplier.Value);
		multiplier.BaseValue = 4f;
		Assert.Equal(10f, multiplier.Value);

		// A continuously updated property picks up a changed operand on each read.
		multiplier.IsContinuousUpdate = true;
		times.val = 2f;
		// (4 − 3) × 2 = 2, read without applying times again.
		Assert.Equal(2f, multiplier.Value);

		// Made on a dictionary that holds a value, without a base, it leaves the value as it was.
		var data = new Sylevik.SaveData.VariantDictionary();
		data.Set(new Identifier<int>("lives"), 3);
		var lives = new IntCollectiveProperty(data, "lives");
		Assert.Equal(3, lives.Value);
		// The influence function gets the stored 3 and returns 4.
		lives.ApplyInfluence("bonus", v => v + 1);
		Assert.Equal(4, lives.Value);

		var level = new LayeredInt();
		level.values.AddRange(new[] { 10, 20, 30 });
		var seen = new List<int>();
		level.onChange += seen.Add;
		Assert.Equal(10, level.Value);
		level.Index = 2;
		level.Index = 3;
		// Index 2 selects 30. Index 3 and GetValueSafe(7) point past the end and still give the
		// last entry, 30, and no second 30 is reported.
		Assert.Equal(30, level.Value);
		Assert.Equal(new[] { 10, 30 }, seen);
		Assert.Equal(30, level.GetValueSafe(7));
	}

	[Fact]
	public void ObjectivesAndGroupsCheckTheirConditions()
	{
		var keeper = new Keeper();
		var atLeast = Def(ValueType.Int, "score", "GreaterThanOrEqual", "100").Build();
		var within = Def(ValueType.Float, "speed", "WithinInclusive", "1", "2").Build();
		var fast = Def(ValueType.Float, "score", "GreaterThan", "49.5").Build();
		var named = Def(ValueType.String, "player", "Equal", "Red").Build();
		var all = new ObjectiveGroup(ObjectiveGroup.Mode.All, new List<IObjective> { atLeast, within }, 1f);
		var any = new ObjectiveGroup(ObjectiveGroup.Mode.Any, new List<IObjective> { atLeast, within }, 1f);
		var fired = new List<IObjective>();
		atLeast.Listen(keeper);
		atLeast.onCompleted += fired.Add;

		keeper.Score.Value = 50;
		keeper.Speed.Value = 2f;
		keeper.Player.Value = "Red";
		Assert.Empty(fired);
		// A score of 50 against the target 100 reads as 0.5. fast compares the int score 50 as a
		// float against 49.5. all averages 0.5 and 1 to 0.75, while any only needs within.
		Assert.Equal(0.5f, atLeast.GetPercentComplete(keeper.Data));
		Assert.True(within.Check(keeper.Data));
		Assert.True(fast.Check(keeper.Data));
		Assert.True(named.Check(keeper.Data));
		Assert.False(all.Check(keeper.Data));
		Assert.True(any.Check(keeper.Data));
		Assert.Equal(0.75f, all.GetPercentComplete(keeper.Data));

		keeper.Score.Value = 100;
		// Only a listening objective fires: the event comes when score reaches 100, and after
		// StopListening a further change fires nothing.
		Assert.Equal(new[] { atLeast }, fired);
		Assert.True(all.Check(keeper.Data));
		atLeast.StopListening(keeper);
		keeper.Score.Value = 101;
		Assert.Single(fired);
	}

	[Fact]
	public void AchievementIsReportedOnceWhenItsObjectivesAreMet()
	{
		var keeper = new Keeper();
		var achievement = ScriptableObject.CreateInstance<Achievement>();
		var group = Def(ValueType.ObjectiveGroup, null, null, null);
		group.groupMode = ObjectiveGroup.Mode.Any;
		group.subObjectives.Add(Def(ValueType.Long, "coins", "GreaterThanOrEqual", "10"));
		group.subObjectives.Add(Def(ValueType.String, "player", "Equal", "Blue"));
		achievement.objectives = new List<ObjectiveDefinition> { Def(ValueType.Int, "score", "GreaterThanOrEqual", "10"), group };
		var reports = 0;
		achievement.onAchieved += a => reports++;
		keeper.Player.Value = "Red";
		// Player is Red before Setup, so the Equal "Blue" branch of the group starts unmet.
		achievement.Setup(keeper, true);

		keeper.Score.Value = 5;
		// A score of 5 out of 10 gives 0.5 and the group gives 0, which average to 0.25.
		Assert.Equal(0.25f, achievement.GetPercentComplete());
		keeper.Score.Value = 20;
		Assert.False(achievement.Achieved);
		keeper.Coins.Value = 10;
		// Coins reaching 10 meets the Any group, and with the score already at 20 the achievement
		// completes. Later changes add no second report.
		Assert.True(achievement.Achieved);
		keeper.Player.Value = "Blue";
		keeper.Score.Value = 30;
		Assert.Equal(1, reports);
		Assert.Equal(1f, achievement.GetPercentComplete());
	}

	[Fact]
	public void ObjectivesOnAStringNotYetWrittenAreNotMet()
	{
		var keeper = new Keeper();
		var isAria = Def(ValueType.String, "player", "Equal", "Aria").Build();
		var notAria = Def(ValueType.String, "player", "NotEqual", "Aria").Build();
		var achievement = ScriptableObject.CreateInstance<Achievement>();
		achievement.objectives = new List<ObjectiveDefinition> { Def(ValueType.Int, "score", "GreaterThanOrEqual", "5"), Def(ValueType.String, "player", "Equal", "Aria") };
		achievement.Setup(keeper, true);
		Assert.Equal(0f, isAria.GetPercentComplete(keeper.Data));
		// With player never written, Equal "Aria" is at 0 and NotEqual "Aria" holds.
		Assert.True(notAria.Check(keeper.Data));

		keeper.Score.Value = 7;
		Assert.False(achievement.Achieved);
		keeper.Player.Value = "Aria";
		// isAria never listens to the keeper; Check reads Data at the time of the call.
		Assert.True(isAria.Check(keeper.Data));
		Assert.True(achievement.Achieved);
	}

	[Fact]
	public void DottedNamesReadTheRegisteredData()
	{
		var stats = new Keeper();
		var other = new Keeper();
		// RegisterData is static, so "stats.score" reads stats and never other, whose 9 would
		// pass. The finally unregisters it so later tests see no "stats" entry.
		ScoreKeeperBase.RegisterData("stats", stats.Data);
		try
		{
			var objective = Def(ValueType.Int, "stats.score", "GreaterThanOrEqual", "8").Build();
			var group = new ObjectiveGroup(ObjectiveGroup.Mode.All, new List<IObjective> { objective }, 1f);
			stats.Score.Value = 4;
			other.Score.Value = 9;
			Assert.False(group.Check());
			// GetPercentComplete(null) still finds the registered data: 4 / 8 = 0.5.
			Assert.Equal(0.5f, objective.GetPercentComplete(null));
			stats.Score.Value = 8;
			Assert.True(group.Check());
		}
		finally
		{
			ScoreKeeperBase.UnregisterData("stats");
		}
		Assert.Null(ScoreKeeperBase.GetData("stats"));
	}

	[Fact]
	public void ObjectivesWithNoDataToReadAreNotMet()
	{
		var plain = Def(ValueType.Int, "score", "GreaterThanOrEqual", "8").Build();
		var unregistered = Def(ValueType.Int, "stats.score", "GreaterThanOrEqual", "8").Build();
		var group = new ObjectiveGroup(ObjectiveGroup.Mode.Any, new List<IObjective> { plain, unregistered }, 1f);
		// Neither objective has data to read: plain gets none from the argumentless Check, and
		// "stats" is not registered. So Any fails and progress is 0.
		Assert.False(group.Check());
		Assert.Equal(0f, group.GetPercentComplete(null));
	}

	[Fact]
	public void DecimalTargetsAreReadWithAPointInAnyCulture()
	{
		var culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so this shows "2.5" and "3.5" are still read with a
		// point. The finally restores the thread's culture for later tests.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			var keeper = new Keeper();
			keeper.Speed.Value = 3f;
			keeper.Distance.Value = 3.0;
			Assert.True(Def(ValueType.Float, "speed", "GreaterThan", "2.5").Build().Check(keeper.Data));
			Assert.True(Def(ValueType.Double, "distance", "WithinInclusive", "2.5", "3.5").Build().Check(keeper.Data));
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}
}
