/*
 * Checks the knowledge system. Knowledge bases hold keyed facts that can be numbers, expressions
 * or text. Knowledgeable components copy facts onto properties of the same name. Rule sets pick
 * the valid rule with the most criteria, and that rule's response set returns text and writes
 * facts back. Helpers build bases, criteria, rules and rule sets in code. Scene creates components
 * on an inactive object, so their setup is finished before they first run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A designer's script whose public properties are named like the facts.</summary>
public class FactSink : MonoBehaviour
{
	/// <summary>
	/// Properties named like the facts receive the fact values, converted to int, bool, float or
	/// string.
	/// </summary>
	public int score { get; set; }
	public bool alive { get; set; }
	public float speed { get; set; }
	public string mood { get; set; }
	public readonly List<string> messages = new List<string>();

	/// <summary>
	/// Called by name through a response's function field or through SendMessage, and records each
	/// call.
	/// </summary>
	void Cheer() { messages.Add("Cheer"); }
}

public class KnowledgeTests : GameTest
{
	static KnowledgeBase Base(string name, params string[] facts)
	{
		var kb = ScriptableObject.CreateInstance<KnowledgeBase>();
		kb.name = name;
		// Facts come as key and value pairs in sequence. For example, "score","5","mood","Sad"
		// gives two facts.
		for (int i = 0; i < facts.Length; i += 2) kb.SetFact(facts[i], facts[i + 1]);
		return kb;
	}

	static Criterion NewCriterion(string key, string value)
	{
		var c = new Criterion { key = key };
		c.SetValFromString(value);
		return c;
	}

	static Rule NewRule(string name, string[] criteria, params string[] orderedTexts)
	{
		var rule = new Rule { name = name };
		for (int i = 0; i < criteria.Length; i += 2) rule.AddCriterion(NewCriterion(criteria[i], criteria[i + 1]));
		foreach (var text in orderedTexts) rule.responseSet.orderedResponses.Add(new Response { text = text });
		return rule;
	}

	static RuleSet Rules(params Rule[] rules)
	{
		var set = ScriptableObject.CreateInstance<RuleSet>();
		foreach (var rule in rules) set.AddRule(rule);
		return set;
	}

	static T Scene<T>(string name, System.Action<T> setup) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		// The component is added while the object is inactive, so Unity delays Awake and OnEnable
		// until SetActive(true), after setup has filled its fields.
		var c = go.AddComponent<T>();
		setup(c);
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void FactsTakeNumbersExpressionsAndTextAndComeBackAfterARestart()
	{
		var kb = Base("World");
		kb.SetFact("score", 10f);
		// Write types apply to the stored value: 10 + 5 = 15, minus 3 = 12, times 2 = 24, divided
		// by 4 = 6.
		kb.SetFact("score", 5f, Fact.WriteTypes.Add);
		kb.SetFact("score", 3f, Fact.WriteTypes.Subtract);
		kb.SetFact("score", 2f, Fact.WriteTypes.Multiply);
		kb.SetFact("score", 4f, Fact.WriteTypes.Divide);
		// The expression is evaluated on write: (2 + 3) * -1.5 = -7.5. "true" is stored as 1.
		kb.SetFact("bonus", "(2 + 3) * -1.5");
		kb.SetFact("alive", "true");
		kb.SetFact("mood", "Happy");
		Assert.Equal(6f, kb.GetFactValue("score"));
		Assert.Equal(-7.5f, kb.GetFactValue("bonus"));
		Assert.Equal(1f, kb.GetFactValue("alive"));
		Assert.Equal("Happy", kb.GetFactStringValue("mood"));
		// The keys come back in alphabetical order, not the order they were written.
		Assert.Equal(new[] { "alive", "bonus", "mood", "score" }, kb.facts.ConvertAll(f => f.key));
		kb.SaveToPlayerPrefs();

		Restart();
		// The fresh base starts with other values, and loading from PlayerPrefs replaces them with
		// the saved ones.
		kb = Base("World", "score", "0", "bonus", "0", "alive", "0", "mood", "Sad");
		kb.LoadFromPlayerPrefs();
		Assert.Equal(6f, kb.GetFactValue("score"));
		Assert.Equal(-7.5f, kb.GetFactValue("bonus"));
		Assert.Equal(1f, kb.GetFactValue("alive"));
		Assert.Equal("Happy", kb.GetFactStringValue("mood"));
		Assert.Contains(kb, KnowledgeBase.knowledgeBases);
	}

	[Fact]
	public void ManagerLoadsItsBasesDefaultsAndLocalBasesStayApart()
	{
		var world = Base("World", "score", "7", "alive", "true");
		// The saved defaults hold score 7. The later write of 99 is undone when the manager's
		// activation loads the defaults and pushes them to its targets.
		world.SaveDefault();
		world.SetFact("score", 99f);
		var sink = Scene<FactSink>("Hud", s => { });
		var manager = Scene<KnowledgeManager>("Knowledge Manager", m => { m.knowledgeBases.Add(world); m.targets.Add(sink); });
		Assert.Same(manager, KnowledgeManager.instance);
		Assert.Equal(7f, world.GetFactValue("score"));
		Assert.Equal(7, sink.score);
		Assert.True(sink.alive);

		// The defaults are copies: changing a fact leaves them as they were.
		world.SetFact("score", 8f);
		Assert.Equal("7", world.defaultFacts.Find(f => f.key == "score").strVal);

		var local = Scene<LocalKnowledgeBase>("Lumpy", l => { });
		var kb = local.knowledgeBase;
		Assert.True(kb.isLocalized);
		Assert.DoesNotContain(kb, KnowledgeBase.knowledgeBases);
		local.gameObject.SetActive(false);
		StandIn.Frame();
		// Unity's overloaded == reports a destroyed object as null. After deactivation and one
		// frame, the local base has been destroyed.
		Assert.True(kb == null);
	}

	[Fact]
	public void KnowledgeablesSetThePropertiesNamedLikeTheFactsWhenFactsChange()
	{
		var world = Base("World", "score", "1", "alive", "false", "speed", "2.5", "mood", "Calm");
		var hud = Scene<FactSink>("Hud", s => { });
		Scene<Knowledgeable>("Knows", k => { k.knowledgeBases.Add(world); k.targets.Add(hud); });
		// The first frame copies every fact onto the sink, converting the text "2.5" to a float
		// and "false" to a bool.
		StandIn.Frame();
		Assert.Equal(1, hud.score);
		Assert.False(hud.alive);
		Assert.Equal(2.5f, hud.speed);
		Assert.Equal("Calm", hud.mood);
		// Passing true raises the change event, so the sink updates: 1 + 5 = 6.
		world.SetFact("score", 5f, Fact.WriteTypes.Add, true);
		world.SetFact("alive", "true", true);
		world.SetFact("mood", "Glad", true);
		Assert.Equal(6, hud.score);
		Assert.True(hud.alive);
		Assert.Equal("Glad", hud.mood);
		// A fact set without its event changes nothing.
		world.SetFact("score", 100f);
		Assert.Equal(6, hud.score);

		// Scoped keys pick their targets; ints and bools are converted.
		var team = Base("Team", "player.score", "3", "enemy.score", "4", "player.alive", "false");
		var player = Scene<FactSink>("Player", s => { });
		var enemy = Scene<FactSink>("Enemy", s => { });
		Scene<KnowledgeableScoped>("Scoped", k => {
			k.knowledgeBases.Add(team);
			// Targets and keys pair by index, so keys starting with "player." go to the player
			// target and keys starting with "enemy." go to the enemy target. A multiply of 3 by 2
			// gives the player 6 and leaves the enemy at 4.
			k.targets.Add(player); k.keys.Add("player");
			k.targets.Add(enemy); k.keys.Add("enemy");
		});
		StandIn.Frame();
		Assert.Equal(3, player.score);
		Assert.Equal(4, enemy.score);
		team.SetFact("player.score", 2f, Fact.WriteTypes.Multiply, true);
		team.SetFact("player.alive", "true", true);
		Assert.Equal(6, player.score);
		Assert.True(player.alive);
		Assert.Equal(4, enemy.score);
		Assert.False(enemy.alive);
	}

	[Fact]
	public void RuleSetAnswersWithTheMostSpecificValidRuleAndWritesItsFacts()
	{
		var kb = Base("World", "score", "5", "mood", "Happy", "lives", "2");
		var general = NewRule("general", new string[0], "Hello");
		var scored = NewRule("scored", new[] { "score", "3 to 9" }, "Not bad");
		// The rule with three criteria wins over the rule with one and the rule with none while
		// all three are valid.
		var specific = NewRule("specific", new[] { "score", "greater than 4", "mood", "Sad or Happy", "lives", "true or 2" }, "First score", "Then score");
		specific.responseSet.alternateResponses.Add(new Response { text = "Alt A" });
		specific.responseSet.alternateResponses.Add(new Response { text = "Alt B" });
		// With score 5, the written expression gives 5 * 2 + 1 = 11. The replaced text then swaps
		// the word score for 11.
		specific.responseSet.AddFactToWrite(new Fact { key = "score", strVal = "score * 2 + 1" });
		specific.responseSet.AddFactToWrite(new Fact { key = "lives", strVal = "1", writeType = Fact.WriteTypes.Subtract });
		var rules = Rules(general, scored, specific);
		var hud = Scene<FactSink>("Hud", s => { });
		Scene<Knowledgeable>("Knows", k => { k.knowledgeBases.Add(kb); k.targets.Add(hud); });

		var answers = new List<string>();
		for (int i = 0; i < 4; i++)
		{
			// The facts are reset each round because every answer rewrites them. The ordered
			// responses come first, then the alternates in order.
			kb.SetFact("score", 5f);
			kb.SetFact("lives", 2f);
			answers.Add(kb.Query(rules).replacedText);
		}
		Assert.Equal(new[] { "First 11", "Then 11", "Alt A", "Alt B" }, answers);
		Assert.Equal(1f, kb.GetFactValue("lives"));
		Assert.Equal(11, hud.score);

		kb.SetFact("score", 5f);
		// Text criteria compare as written, so "happy" fails "Sad or Happy". The single-criterion
		// rule answers, since 5 lies in 3 to 9.
		kb.SetFact("mood", "happy");
		Assert.Equal("Not bad", kb.Query(rules).text);
		// 10 lies outside 3 to 9, so only the rule with no criteria is left.
		kb.SetFact("score", 10f);
		Assert.Equal("Hello", kb.Query(rules).text);
	}

	[Fact]
	public void CriteriaCompareNumbersRangesAndTextAsWritten()
	{
		var fact = new Fact();
		System.Func<string, float, bool> holds = (criterion, value) => {
			fact.SetFact(value.ToString());
			return NewCriterion("x", criterion).IsValid(fact);
		};
		// "less than" excludes 5 and "<=" includes it. "2 to 4" excludes 4.5, and "false" matches
		// 0.
		Assert.True(holds("less than 5", 4.99f));
		Assert.False(holds("less than 5", 5f));
		Assert.True(holds("<= 5", 5f));
		Assert.False(holds("> 5", 5f));
		Assert.True(holds(">= 5", 5f));
		Assert.True(holds("more than -1", 0f));
		Assert.False(holds("2 to 4", 4.5f));
		Assert.True(holds("false", 0f));
		Assert.True(holds("1 or 3", 3f));
		Assert.False(holds("1 OR 3", 2f));

		fact.SetFact("Red");
		Assert.True(NewCriterion("x", "Red").IsValid(fact));
		Assert.True(NewCriterion("x", "Blue or Red").IsValid(fact));
		Assert.False(NewCriterion("x", "Green").IsValid(fact));
	}

	[Fact]
	public void CappedRuleAnswersUntilItsCountThenGivesWay()
	{
		var kb = Base("World", "door", "1");
		var capped = NewRule("capped", new[] { "door", "1" }, "The door creaks");
		// After two answers the capped rule stops being chosen, even though it has more criteria
		// than the general rule.
		capped.responseSet.maxResponseCount = 2;
		var rules = Rules(NewRule("general", new string[0], "Nothing"), capped);
		Assert.Equal("The door creaks", kb.Query(rules).text);
		Assert.Equal("The door creaks", kb.Query(rules).text);
		Assert.Equal("Nothing", kb.Query(rules).text);
	}

	[Fact]
	public void ResponseWritesEachFactInEveryBaseItIsIn()
	{
		var world = Base("World", "a", "1", "gold", "10", "z", "0");
		var local = Base("Local", "b", "1", "gold", "3", "z", "0");
		var rule = NewRule("pay", new[] { "gold", "greater than 2" }, "Paid");
		rule.responseSet.AddFactToWrite(new Fact { key = "gold", strVal = "2", writeType = Fact.WriteTypes.Subtract });
		rule.responseSet.AddFactToWrite(new Fact { key = "z", strVal = "7" });
		var changed = new List<string>();
		Fact.OnSetFact heard = f => changed.Add(f.key + "=" + f.strVal);
		Fact.onSetFact += heard;
		try
		{
			// Each written fact changes every base holding its key: gold 10 - 2 = 8 and 3 - 2 = 1.
			// Events come fact by fact, base by base.
			Assert.Equal("Paid", rule.responseSet.Respond(new[] { world, local }).text);
			Assert.Equal(8f, world.GetFactValue("gold"));
			Assert.Equal(1f, local.GetFactValue("gold"));
			Assert.Equal(7f, world.GetFactValue("z"));
			Assert.Equal(7f, local.GetFactValue("z"));
			Assert.Equal(new[] { "gold=8", "gold=1", "z=7", "z=7" }, changed);
		}
		finally { Fact.onSetFact -= heard; }
	}

	[Fact]
	public void ScheduledResponderQueriesOnItsIntervalAndPlaysTheResponse()
	{
		var kb = Base("World", "hungry", "true");
		// The clip is 5 seconds long: 5 * 44100 samples at 44100 per second.
		var clip = AudioClip.Create("growl", 5 * 44100, 1, 44100, false);
		var rule = NewRule("eat", new[] { "hungry", "true" });
		rule.responseSet.orderedResponses.Add(new Response { text = "Feed me", audio = clip, function = "Cheer" });
		var responded = new List<float>();
		var finished = new List<float>();
		Responder.OnRespond onRespond = (r, response) => { if (response.text == "Feed me") responded.Add(Time.time); };
		Responder.OnResponseFinished onFinished = r => finished.Add(Time.time);
		// The responder events are static, so the finally block removes the handlers to keep them
		// from reaching later tests.
		Responder.onRespond += onRespond;
		Responder.onResponseFinished += onFinished;
		try
		{
			var sink = Scene<FactSink>("Lumpy", s => { });
			var responder = sink.gameObject.AddComponent<ScheduledResponder>();
			responder.ruleSet = Rules(rule);
			responder.knowledgeBases = new[] { kb };
			responder.interval = 3f;
			// The first query comes within the first interval.
			StandIn.Run(3f);
			Assert.Single(responded);
			var source = sink.GetComponent<AudioSource>();
			Assert.Same(clip, source.clip);
			Assert.True(source.isPlaying);
			Assert.Equal(new[] { "Cheer" }, sink.messages);
			Assert.Empty(finished);

			StandIn.Run(6f);
			// Responses come 3 seconds apart, and the finished event comes when the 5-second clip
			// has played.
			Assert.InRange(responded[1] - responded[0], 2.95f, 3.05f);
			Assert.InRange(finished[0] - responded[0], 4.95f, 5.05f);
			Assert.Equal(responded.Count, sink.messages.Count);
		}
		finally
		{
			Responder.onRespond -= onRespond;
			Responder.onResponseFinished -= onFinished;
		}
	}

	[Fact]
	public void ResponderRunQueriesTheManagersBases()
	{
		var world = Base("World", "weather", "Rain");
		world.SaveDefault();
		var rule = NewRule("rain", new[] { "weather", "Rain" }, "Bring an umbrella");
		rule.responseSet.orderedResponses[0].function = "Cheer";
		Scene<KnowledgeManager>("Knowledge Manager", m => m.knowledgeBases.Add(world));
		var sink = Scene<FactSink>("Guide", s => { });
		// The responder is given no bases of its own, and its Run still finds the rain fact in the
		// manager's base and calls Cheer.
		var responder = sink.gameObject.AddComponent<Responder>();
		responder.ruleSet = Rules(rule);
		sink.gameObject.SendMessage("Run");
		Assert.Equal(new[] { "Cheer" }, sink.messages);
	}

	[Fact]
	public void FactKeysAreReplacedOnlyAsWholeTokens()
	{
		var kb = Base("World", "hp", "3", "maxhp", "10");
		var rules = Rules(NewRule("status", new string[0], "hp of maxhp, hpBar"));
		// Only whole tokens are replaced: "hp" and "maxhp" become 3 and 10, while "hpBar" is left
		// as it is.
		Assert.Equal("3 of 10, hpBar", kb.Query(rules).replacedText);
	}
}
