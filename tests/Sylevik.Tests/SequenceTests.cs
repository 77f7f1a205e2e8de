/*
 * Drives the Sequencer through its builder chain: actions, timed waits, conditions, curve and
 * easing animations, parallel subsequences and repeats. It also covers named sequences in
 * contexts, handles, pooled reuse, and material and property tweens. Most tests call
 * Sequencer.Create() first, then step time by the fixed dt with StandIn.Frame and StandIn.Run.
 * They check the log or the sampled values, and sampled floats are rounded to three places before
 * comparison.
 */
using System.Collections.Generic;
using System.Linq;
using Sylevik.Sequences;
using Sylevik.Sequences.Extensions;
using UnityEngine;
using Xunit;

public class SequenceTests : GameTest
{
	/// <summary>
	/// With this step a 0.5-second wait or animation spans four frames, which gives the four
	/// samples expected below.
	/// </summary>
	const float dt = 0.125f;

	[Fact]
	public void SequenceRunsActionsWaitsConditionsAndAnimationsInTurn()
	{
		var log = new List<string>();
		var linear = new List<float>();
		var curved = new List<float>();
		bool ready = false;
		var curve = new AnimationCurve(new Keyframe(0f, 0f, 20f, 20f), new Keyframe(0.5f, 10f, 20f, 20f));
		Sequencer.Create();
		Sequencer.RunNew("test")
			.ThenDo(() => log.Add("start"))
			.ThenWaitFor(0.5f)
			.ThenDo(() => log.Add("waited"))
			.ThenWaitUntil(t => ready)
			.ThenAnimate(t => linear.Add(t), 0.5f, IntervalFunction.Linear)
			.ThenAnimate(t => curved.Add(t), curve)
			.ThenDo(() => log.Add("end"));

		StandIn.Frame(dt);
		Assert.Equal(new[] { "start" }, log);
		StandIn.Run(0.375f, dt);
		// 0.375 s more leaves the 0.5 s wait unfinished; another 0.25 s ends it.
		Assert.Equal(new[] { "start" }, log);
		StandIn.Run(0.25f, dt);
		Assert.Equal(new[] { "start", "waited" }, log);
		StandIn.Run(1f, dt);
		// The condition holds the sequence for a whole second while ready is false.
		Assert.Empty(linear);

		ready = true;
		StandIn.Run(1.5f, dt);
		Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, linear.ConvertAll(v => (float)System.Math.Round(v, 3)));
		// Linear over 0.5 s gives steps of 0.125 / 0.5 = 0.25. The curve animation takes its
		// length from the curve's last key, 0.5, and passes on the curve's values, a straight line
		// to 10, so each frame adds 2.5.
		Assert.Equal(new[] { 2.5f, 5f, 7.5f, 10f }, curved.ConvertAll(v => (float)System.Math.Round(v, 3)));
		Assert.Equal(new[] { "start", "waited", "end" }, log);
	}

	[Fact]
	public void SubsequencesRunInParallelAndRepeatsSkipOnlyOnceItems()
	{
		var log = new List<string>();
		var rising = new List<float>();
		var falling = new List<float>();
		Sequencer.Create();
		Sequencer.RunNew("test")
			.ThenDo(() => log.Add("intro")).OnlyOnce()
			.ThenSequence(
				s => s.ThenAnimate(t => rising.Add(t), 0.25f, IntervalFunction.HalfInvertedCosine).ThenDo(() => log.Add("A")),
				s => s.ThenAnimate(t => falling.Add(t), 0.5f, IntervalFunction.InverseLinear).ThenDo(() => log.Add("B")))
			.ThenDo(() => log.Add("joined"))
			.Repeat(2);

		StandIn.Frame(dt);
		StandIn.Run(0.375f, dt);
		Assert.Equal(new[] { "intro", "A" }, log);
		// HalfInvertedCosine over 0.25 s reaches 0.5 and 1 in two frames, and the InverseLinear
		// branch falls by 0.25 per frame. A is logged first because its branch is shorter.
		Assert.Equal(new[] { 0.5f, 1f }, rising.ConvertAll(v => (float)System.Math.Round(v, 3)));
		Assert.Equal(new[] { 0.75f, 0.5f, 0.25f }, falling.ConvertAll(v => (float)System.Math.Round(v, 3)));

		StandIn.Run(3f, dt);
		// The second pass repeats everything except the OnlyOnce intro, and joined waits for both
		// branches each time.
		Assert.Equal(new[] { "intro", "A", "B", "joined", "A", "B", "joined" }, log);
	}

	[Fact]
	public void StoppingASequenceOrItsContextStopsItAndANewOneTakesItsName()
	{
		var log = new List<string>();
		Sequencer.Create();
		Sequencer.New("ui", "blink").ThenDo(() => log.Add("old blink")).Run();
		// With the same context and name, the second sequence replaces the first, whose action
		// never runs.
		Sequencer.New("ui", "blink").ThenDo(() => log.Add("new blink")).Run();
		StandIn.Run(0.5f, dt);
		Assert.Equal(new[] { "new blink" }, log);

		Sequencer.RunNew("ui").ThenWaitFor(0.25f).ThenDo(() => log.Add("ui"));
		Sequencer.RunNew("ui.menu").ThenWaitFor(0.25f).ThenDo(() => log.Add("ui.menu"));
		Sequencer.RunNew("uiOther").ThenWaitFor(0.25f).ThenDo(() => log.Add("uiOther"));
		Sequencer.RunNew("game", "jump").ThenWaitFor(0.25f).ThenDo(() => log.Add("jump"));
		var fall = Sequencer.RunNew("game").ThenWaitFor(0.25f).ThenDo(() => log.Add("fall"));
		StandIn.Frame(dt);
		Sequencer.StopAllSequencesInContext("ui");
		Sequencer.StopSequence("game", "jump");
		fall.Stop();
		StandIn.Run(1f, dt);
		// Stopping context ui also stops ui.menu but not uiOther, so a dotted sub-context is
		// included while a shared prefix alone is not. jump stops by name, and fall stops through
		// its own reference.
		Assert.Equal(new[] { "new blink", "uiOther" }, log);
	}

	[Fact]
	public void AReleasedHandleLeavesItsSequenceRunning()
	{
		var log = new List<string>();
		Sequencer.Create();
		var handle = new SequenceHandle(Sequencer.RunNew("test").ThenWaitFor(0.25f).ThenDo(() => log.Add("done")));
		handle.Release();
		// Release clears the handle's reference without stopping the sequence.
		Assert.Null(handle.sequence);
		StandIn.Run(0.5f, dt);
		Assert.Equal(new[] { "done" }, log);
	}

	[Fact]
	public void ASequenceFromThePoolStartsAsANewOne()
	{
		var log = new List<string>();
		Sequencer.Create();

		// A finished sequence and its subsequence go back to the pool.
		Sequencer.RunNew("test").ThenSequence(s => s.ThenDo(() => log.Add("sub")));
		StandIn.Run(0.5f, dt);
		Sequencer.RunNew("test").ThenDo(() => log.Add("first"));
		Sequencer.RunNew("test").ThenDo(() => log.Add("second"));
		StandIn.Run(0.5f, dt);
		Assert.Contains("first", log);
		Assert.Contains("second", log);

		// A paused sequence, stopped.
		var paused = Sequencer.RunNew("test").ThenWaitFor(1f);
		paused.Paused();
		StandIn.Frame(dt);
		paused.Stop();
		Sequencer.RunNew("test").ThenDo(() => log.Add("after paused"));
		StandIn.Run(0.5f, dt);
		Assert.Contains("after paused", log);

		// A repeating sequence, stopped halfway through a pass.
		var repeating = Sequencer.RunNew("test").ThenDo(() => log.Add("old")).ThenWaitFor(1f).Repeat(3);
		StandIn.Run(0.5f, dt);
		repeating.Stop();
		log.Clear();
		Sequencer.RunNew("test").ThenDo(() => log.Add("new")).Repeat(2);
		StandIn.Run(0.5f, dt);
		// Exactly two "new" entries and no "old" show that neither the stopped repeat count nor
		// its steps carried into the reused sequence.
		Assert.Equal(new[] { "new", "new" }, log);
	}

	[Fact]
	public void EasingFunctionsGiveTheirCurves()
	{
		// Each function is sampled at 0, 0.5, 1 and 2 of an interval of 2. The half-cosine values
		// match (1 − cos(π·0.5/2)) / 2 = 0.146 and its mirror 0.854, while InvertedCosine runs a
		// full cycle back to 0.
		float[] At(IntervalFunction f) { return new[] { 0f, 0.5f, 1f, 2f }.Select(e => (float)System.Math.Round(f.Evaluate(e, 2f), 3)).ToArray(); }

		Assert.Equal(new[] { 0f, 0.25f, 0.5f, 1f }, At(IntervalFunction.Linear));
		Assert.Equal(new[] { 1f, 0.75f, 0.5f, 0f }, At(IntervalFunction.InverseLinear));
		Assert.Equal(new[] { 0f, 0.5f, 1f, 0f }, At(IntervalFunction.InvertedCosine));
		Assert.Equal(new[] { 0f, 0.146f, 0.5f, 1f }, At(IntervalFunction.HalfInvertedCosine));
		Assert.Equal(new[] { 1f, 0.854f, 0.5f, 0f }, At(IntervalFunction.HalfCosine));
		// A zero interval counts as finished.
		Assert.Equal(1f, IntervalFunction.Linear.Evaluate(0f, 0f));
		Assert.Equal(0f, IntervalFunction.HalfCosine.Evaluate(0f, 0f), 5);
		Assert.Equal(0f, IntervalFunction.InverseLinear.Evaluate(0f, 0f));
	}

	[Fact]
	public void MaterialTweensStartTheirOwnSequenceAndEndOnTheTarget()
	{
		var material = new Material(Shader.Find("Standard"));
		material.color = new Color(0f, 0f, 0f, 1f);
		material.SetFloat("_Glossiness", 2f);
		material.AnimateColorTo(Color.white, 0.5f);
		material.AnimateFloatPropertyTo("_Glossiness", 10f, new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe(0.5f, 1f, 2f, 2f)));
		material.AnimateVectorProperty("_Offset", Vector4.zero, new Vector4(4f, 2f, 0f, 1f), 0.5f, IntervalFunction.HalfInvertedCosine);
		material.AnimateColorProperty("_EmissionColor", Color.red, Color.blue, 0.5f);

		StandIn.Frame(dt);
		// After one 0.125 s frame of 0.5 s, the color is a quarter of the way to white. Glossiness
		// goes from 2 toward 10 along a curve that has reached 0.25 by then, giving 2 + 0.25 × 8 =
		// 4. The offset is scaled by (1 − cos(π/4)) / 2 = 0.14644661.
		Assert.True(material.color == new Color(0.25f, 0.25f, 0.25f, 1f), material.color.ToString());
		Assert.Equal(4f, material.GetFloat("_Glossiness"), 4);
		Assert.True(material.GetVector("_Offset") == new Vector4(4f, 2f, 0f, 1f) * 0.14644661f, material.GetVector("_Offset").ToString());

		StandIn.Run(1f, dt);
		Assert.True(material.color == Color.white);
		Assert.Equal(10f, material.GetFloat("_Glossiness"), 4);
		Assert.True(material.GetVector("_Offset") == new Vector4(4f, 2f, 0f, 1f));
		Assert.True(material.GetColor("_EmissionColor") == Color.blue);
	}

	[Fact]
	public void PropertyTweensAddedToASequenceSetTheirPropertyEachFrame()
	{
		var go = new GameObject("Lamp");
		var light = go.AddComponent<Light>();
		var rect = new GameObject("Label").AddComponent<RectTransform>();
		Sequencer.Create();
		Sequencer.New("test")
			.ThenAnimateFloat(light, "intensity", 0f, 8f, 0.5f)
			.ThenAnimateColor(light, "color", new Color(0f, 0f, 0f, 1f), Color.red, 0.25f)
			.ThenAnimateVector3(go.transform, "position", Vector3.zero, new Vector3(2f, 4f, 6f), 0.25f)
			.ThenAnimateVector2(rect, "anchoredPosition", Vector2.zero, new Vector2(10f, 20f), 0.25f)
			.ThenAnimateQuaternion(go.transform, "rotation", Quaternion.identity, Quaternion.Euler(0f, 90f, 0f), 0.25f)
			.Run();

		StandIn.Frame(dt);
		StandIn.Frame(dt);
		// Intensity goes from 0 to 8 over 0.5 s, so after two frames it is halfway, at 4.
		Assert.Equal(4f, light.intensity, 4);
		StandIn.Run(2f, dt);
		Assert.Equal(8f, light.intensity, 4);
		Assert.True(light.color == Color.red);
		Assert.True(go.transform.position == new Vector3(2f, 4f, 6f));
		Assert.True(rect.anchoredPosition == new Vector2(10f, 20f));
		Assert.Equal(90f, go.transform.rotation.eulerAngles.y, 3);
	}

	[Fact]
	public void RepeatsWithNothingToRepeatLetTheOthersRunAndFinishedNamesAreFree()
	{
		var log = new List<string>();
		Sequencer.Create();
		Sequencer.RunNew("test").ThenWaitFor(0.25f).ThenDo(() => log.Add("after"));
		Sequencer.RunNew("test", "intro").ThenDo(() => log.Add("intro")).OnlyOnce().RepeatForever();
		Sequencer.RunNew("test", "empty").Repeat(2);
		StandIn.Run(1f, dt);
		// The intro runs once and then has nothing left to repeat, and the empty sequence has no
		// steps at all, yet neither holds up "after". The empty one finishes and frees its name,
		// while the RepeatForever one stays registered.
		Assert.Equal(new[] { "intro", "after" }, log);
		Assert.NotNull(Sequencer.Contexts["test"].GetSequence("intro"));
		Assert.Null(Sequencer.Contexts["test"].GetSequence("empty"));
		Assert.Null(Sequencer.Contexts["test"].GetSequence("never"));
	}

}
