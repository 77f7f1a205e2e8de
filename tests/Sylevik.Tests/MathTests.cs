using System;
using System.Collections.Generic;
using System.Linq;
using Sylevik.Math;
using UnityEngine;
using Xunit;

/// <summary>Sylevik.Math: easing curves, random values, noise, point generators, alignment, distance, momentum and pair blending.</summary>
public class MathTests : LooseComponentTest
{
	[Fact]
	public void EveryEasingCurveRunsFromStartToStartPlusDelta()
	{
		// Each curve takes start 2 and delta 3, so t = 0 must give 2 and t = 1 must give 5.
		foreach (Interpolate.Type type in Enum.GetValues(typeof(Interpolate.Type)))
		{
			var f = Interpolate.GetFunction(type);
			var v = Interpolate.GetVector3Function(type);
			// The exponential curves come within a thousandth of their ends.
			float tolerance = type.ToString().StartsWith("Expo") ? 0.01f : 1e-4f;
			Near(2, f(2, 3, 0), tolerance);
			Near(5, f(2, 3, 1), tolerance);
			// Only the symmetric InOut curves and Linear pass through the middle value 2 + 3/2 =
			// 3.5 at t = 0.5.
			if (type.ToString().EndsWith("InOut") || type == Interpolate.Type.Linear) Near(3.5f, f(2, 3, 0.5f), tolerance);
			// The Vector3 form must equal the float curve applied to each axis separately.
			Near(new Vector3(f(2, 3, 0.3f), f(1, -2, 0.3f), f(0, 4, 0.3f)), v(new Vector3(2, 1, 0), new Vector3(3, -2, 4), 0.3f));
		}
		Assert.True(Interpolate.QuadIn(0, 1, 0.5f) < 0.5f && Interpolate.QuadOut(0, 1, 0.5f) > 0.5f);
	}

	[Fact]
	public void TimedValueStepsOncePerFrameAndEndsAtOne()
	{
		var steps = new List<float>();
		StandIn.Frame(0.025f);
		// Each pass through the loop runs one 0.025 s frame, a quarter of the 0.1 s span, so the
		// yielded values step 0, 0.25, 0.5, 0.75 and 1.
		foreach (float t in Interpolate.Value(0.1f, Interpolate.Type.Linear))
		{
			steps.Add(t);
			StandIn.Frame(0.025f);
		}
		Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f, 1f }, steps.Select(s => (float)System.Math.Round(s, 3)));
		// A zero duration yields a single value, the end.
		Assert.Equal(new[] { 1f }, Interpolate.Value(0, Interpolate.Type.QuadIn).Cast<float>());
	}

	[Fact]
	public void RandomValuesStayInTheirRanges()
	{
		var f = new RandomFloat(2, 3);
		var v = new RandomVector3(new Vector3(-1, 0, 5), new Vector3(1, 0, 6));
		var seen = new HashSet<float>();
		for (int i = 0; i < 50; i++)
		{
			float r = f.Randomize();
			// Randomize returns the value it stores in val.
			Assert.Equal(r, f.val);
			Assert.InRange(f.val, 2, 3);
			seen.Add(f.val);
			v.Randomize();
			Assert.InRange(v.val.x, -1, 1);
			Assert.Equal(0, v.val.y);
			Assert.InRange(v.val.z, 5, 6);
		}
		// More than 40 distinct values out of 50 draws shows the values actually vary.
		Assert.True(seen.Count > 40);
	}

	[Fact]
	public void PerlinNoiseUsesItsInterpolation()
	{
		var linear = new PerlinNoiseFloat(10, 20, new Vector2(0.37f, 0.11f));
		var eased = new PerlinNoiseFloat(10, 20, new Vector2(0.37f, 0.11f)) { interpolation = Interpolate.Type.QuadIn };
		for (int i = 0; i < 20; i++)
		{
			StandIn.Frame();
			linear.Update();
			eased.Update();
			// Both objects start from the same noise vector, so one noise sample n gives 10 + 10n
			// on the linear range and 10 + 10n² once QuadIn eases it.
			float n = Mathf.PerlinNoise(linear.noiseVector.x, linear.noiseVector.y);
			Near(10 + 10 * n, linear.val);
			Near(10 + 10 * n * n, eased.val);
		}
	}

	[Fact]
	public void PointGeneratorsPlacePointsInTheirShapes()
	{
		// A 2×4×6 box centred at (0,1,0) on an object at x = 10 spans x 9..11, y −1..3 and z
		// −3..3, which the loop below checks.
		var box = Build<RandomPointInBox>("Box", b => { var c = b.gameObject.AddComponent<BoxCollider>(); c.size = new Vector3(2, 4, 6); c.center = new Vector3(0, 1, 0); }, new Vector3(10, 0, 0));
		var sphere = Build<RandomPointOnSphere>("Sphere", s => s.radius = 3, new Vector3(0, 10, 0));
		var cap = Build<RandomPointOnSphere>("Cap", s => { s.fullSphere = false; s.sweepAngleX = 20; s.sweepAngleZ = 20; }, Vector3.zero);
		foreach (var p in box.GetPoints(30))
		{
			Assert.InRange(p.x, 9, 11);
			Assert.InRange(p.y, -1, 3);
			Assert.InRange(p.z, -3, 3);
		}
		foreach (var p in sphere.GetPoints(30))
			Near(3, (p - new Vector3(0, 10, 0)).magnitude);
		foreach (var p in cap.GetPoints(30))
			Assert.True(Vector3.Angle(Vector3.up, p) <= 14.2f);

		// Without a collider there is no box; the points are the origin.
		Assert.Equal(Vector3.zero, Build<RandomPointInBox>("Empty").GetPoint());
	}

	[Fact]
	public void DotProductMeasuresAlignment()
	{
		var other = Point("Other", Vector3.zero);
		var dot = Build<DotProduct>("Dot", d => d.otherTransform = other);
		// With both objects unrotated, their forward vectors match and the value is 1. Turning one
		// by 90° gives 0, and turning the other by −90° makes them opposite, which gives −1.
		Near(1, dot.val);
		dot.transform.rotation = Quaternion.Euler(0, 90, 0);
		Near(0, dot.val);
		other.rotation = Quaternion.Euler(0, -90, 0);
		Near(-1, dot.val);
	}

	[Fact]
	public void DotProductDrivesTheLowPassFilter()
	{
		var listener = Point("Listener", Vector3.zero);
		var dot = Build<DotProduct>("Facing", d => d.otherTransform = listener);
		var control = Build<DotProductLowPassController>("Muffle", c => { c.filter = c.gameObject.AddComponent<AudioLowPassFilter>(); c.dotProduct = dot; c.accel = 100; });
		StandIn.Frame();
		// With accel 100 the cutoff reaches the curve's value of 5000 Hz, for full alignment,
		// within the single frame.
		Near(5000, control.filter.cutoffFrequency);

		// Facing away, the curve clamps the negative alignment to its first key.
		dot.transform.rotation = Quaternion.Euler(0, 180, 0);
		StandIn.Frame();
		Near(2000, control.filter.cutoffFrequency);
		// With a lower accel a single frame moves the cutoff only part of the way from 2000 Hz
		// toward the target for 60°. The test expects 2000 + 0.1 × 1500 = 2150 Hz, to within 1 Hz.
		control.accel = 3;
		dot.transform.rotation = Quaternion.Euler(0, 60, 0);
		StandIn.Frame();
		Near(2000 + 0.1f * 1500, control.filter.cutoffFrequency, 1);
	}

	[Fact]
	public void DistanceToObjectReportsNearAndFarForANamedObject()
	{
		var events = new List<bool>();
		var player = Point("Player", new Vector3(20, 0, 0));
		// The sensor checks every 0.5 s and fires onCloseChange with the new state. The first
		// reading at distance 20 reports false; moving to 3, inside closeDistance 5, reports true;
		// moving to 6 reports false again.
		var sensor = Build<DistanceToObject>("Sensor", d => { d.targetName = "Player"; d.closeDistance = 5; d.updateInterval = 0.5f; d.onCloseChange.AddListener(events.Add); });
		StandIn.Run(1);
		Assert.Equal(new[] { false }, events);

		player.position = new Vector3(3, 0, 0);
		StandIn.Run(1);
		Assert.Equal(new[] { false, true }, events);

		player.position = new Vector3(6, 0, 0);
		StandIn.Run(1);
		Assert.Equal(new[] { false, true, false }, events);

		// No object of that name counts as far.
		sensor.targetName = "Nobody";
		Assert.Equal(float.PositiveInfinity, sensor.distance);
	}

	[Fact]
	public void MomentumAveragesClampsAndDecays()
	{
		// The expected values are traced through the adds: after 1, 2 and 3 the value is 5, which
		// is also max. Dropping the oldest stored value and adding 0 gives 3.
		var m = new MomentumFloat { depth = 2, weight = 2, max = 5 };
		m.Add(1);
		m.Add(2);
		m.Add(3);
		Near(5, m.value);
		m.values.RemoveAt(0);
		m.Add(0);
		Near(3, m.value);
		// Clear leaves the current value in place. Only Decay lowers it, and over a 0.05 s frame
		// the test expects 3 × 0.6 = 1.8.
		m.Clear();
		Near(3, m.value);
		StandIn.Frame(0.05f);
		m.Decay();
		Near(3 * 0.6f, m.value);

		var v3 = new MomentumVector3 { depth = 1, max = new Vector3(10, 10, 2) };
		// Clamping works per axis and in both directions: −20 becomes −10, and 3 becomes 2 against
		// a max z of 2.
		v3.Add(new Vector3(1, -20, 3));
		Near(new Vector3(1, -10, 2), v3.value);
		var v2 = new MomentumVector2 { depth = 1, max = new Vector2(1, 1) };
		v2.Add(new Vector2(3, -0.5f));
		Assert.Equal(new Vector2(1, -0.5f), v2.value);
	}

	[Fact]
	public void PairBlenderFindsTheStopsAroundItsValueAndWraps()
	{
		int index, next;
		float blend;
		var stops = new[] { 0f, 0.5f, 0.8f };
		// With stops 0, 0.5 and 0.8, the value 0.65 lies halfway between stops 1 and 2, so the
		// blend is 0.5. With a cycle of 1, the value 0.9 lies halfway along the 0.2 span from 0.8
		// around to stop 0, so the pair wraps to (2, 0).
		PairBlender.GetPairBlend(stops, 1, 0.65f, out index, out next, out blend);
		Assert.Equal((1, 2), (index, next));
		Near(0.5f, blend);
		PairBlender.GetPairBlend(stops, 1, 0.9f, out index, out next, out blend);
		Assert.Equal((2, 0), (index, next));
		Near(0.5f, blend);
	}
}
