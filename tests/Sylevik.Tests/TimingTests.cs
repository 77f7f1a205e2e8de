/*
 * Drives timing components with StandIn frames and checks the poses, materials, animation times
 * and shader values they produce. Blenders map a value on a 0-to-max scale onto stops,
 * interpolating transforms and wrapping from the last stop to the first. Shakes offset a transform
 * around its rest pose and return to it. Clock and timer controllers read a Clock or Timer each
 * frame and push its unit time or progress into animations, blenders, shaders and transforms.
 */
using Sylevik.Math;
using Sylevik.Timing;
using UnityEngine;
using Xunit;

/// <summary>Shakes, blenders, and the components that follow a clock or a timer.</summary>
public class TimingTests : LooseComponentTest
{
	[Fact]
	public void BlendersBlendBetweenTheStopsAroundTheirValue()
	{
		var dawn = Point("Dawn", new Vector3(0, 0, 0));
		var noon = Point("Noon", new Vector3(0, 10, 0));
		noon.rotation = Quaternion.Euler(90, 0, 0);
		noon.localScale = new Vector3(3, 3, 3);
		// Stops sit at 0 and 12 on a 0–24 scale. At 6 the sun is halfway from dawn to noon, so y =
		// 5, the tilt is 45° and the scale is (1 + 3) / 2 = 2.
		var sun = Build<TransformBlender>("Sun", b => { b.values = new[] { 0f, 12f }; b.max = 24; b.transforms = new[] { dawn, noon }; });
		var night = new Material(Shader.Find("Night"));
		var day = new Material(Shader.Find("Day"));
		var sky = Build<MaterialBlender>("Sky", b => { b.values = new[] { 0f, 12f }; b.max = 24; b.materials = new[] { night, day }; });

		sun.val = 6;
		sky.val = 6;
		Near(new Vector3(0, 5, 0), sun.transform.position);
		Assert.True(Quaternion.Euler(45, 0, 0) == sun.transform.rotation);
		Near(new Vector3(2, 2, 2), sun.transform.localScale);
		// Materials are not mixed: at 6 the stop at or below the value, night, is chosen.
		Assert.Same(night, sky.material);

		// From the last stop the scale wraps back to the first.
		sun.val = 21;
		sky.val = 21;
		// 21 lies three quarters of the way from noon (12) to dawn (24 wraps to 0), so y = 10 ×
		// 0.25 = 2.5. The material takes the 12 stop, day.
		Near(new Vector3(0, 2.5f, 0), sun.transform.position);
		Assert.Same(day, sky.material);
	}

	[Fact]
	public void ContinuousShakeShakesUntilFadedOut()
	{
		var shake = Build<ContinuousShake>("Shaker", null, new Vector3(0, 1, 0));
		var moved = 0;
		for (int i = 0; i < 10; i++)
		{
			var before = shake.transform.localPosition;
			StandIn.Frame();
			if (shake.transform.localPosition != before) moved++;
			// Every frame the offset stays within 0.1 of the rest position and the tilt within
			// about one degree.
			Assert.True((shake.transform.localPosition - new Vector3(0, 1, 0)).magnitude <= 0.1f);
			Assert.True(Quaternion.Angle(Quaternion.identity, shake.transform.localRotation) <= 1.01f);
		}
		// Nine of ten frames must move, so the shake changes the pose nearly every frame.
		Assert.True(moved >= 9);

		shake.FadeOut(0.5f);
		StandIn.Run(0.6f);
		Assert.False(shake.isShaking);
		var rest = shake.transform.localPosition;
		StandIn.Run(0.5f);
		// After the fade-out the pose stays fixed, close to rest.
		Assert.Equal(rest, shake.transform.localPosition);
		Assert.True((rest - new Vector3(0, 1, 0)).magnitude < 0.01f);
	}

	[Fact]
	public void CameraShakeShakesForItsTimeHoldsWhilePausedAndReturnsToRest()
	{
		var cam = MainCamera(new Vector3(0, 2, -10));
		var shake = CameraShake.instance;
		Assert.Same(cam.gameObject, shake.gameObject);
		shake.Shake(0.5f, 0.2f, 2);
		StandIn.Frame();
		var offset = cam.transform.localPosition - new Vector3(0, 2, -10);
		// Each axis can be offset by up to 0.2, so the whole offset is at most 0.2 × √3.
		Assert.True(offset != Vector3.zero && offset.magnitude <= 0.2f * Mathf.Sqrt(3));

		shake.timeSource.paused = true;
		var held = cam.transform.localPosition;
		// With its time source paused, the shake neither advances nor moves the camera.
		StandIn.Run(1);
		Assert.Equal(held, cam.transform.localPosition);

		shake.timeSource.paused = false;
		// After 0.3 s of shaking time the half-second shake is still running. At 0.6 s it has
		// ended, and the camera is back at rest with no tilt.
		StandIn.Run(0.3f);
		Assert.NotEqual(new Vector3(0, 2, -10), cam.transform.localPosition);
		StandIn.Run(0.3f);
		Assert.Equal(new Vector3(0, 2, -10), cam.transform.localPosition);
		Assert.Equal(Quaternion.identity, cam.transform.localRotation);
	}

	[Fact]
	public void DynamicCameraShakeRestartedMidwayReturnsToWhereItStarted()
	{
		var shake = Build<CameraShake>("Rig", s => s.useDynamicPositioning = true);
		shake.transform.localPosition = new Vector3(5, 0, 0);
		shake.Shake(0.5f, 1, 10);
		StandIn.Run(0.2f);
		// The shake is restarted at 0.2 s while the rig is offset, yet the rig still ends where
		// the first shake began, at (5, 0, 0).
		shake.Shake(0.5f, 1, 10);
		StandIn.Run(1);
		Assert.Equal(new Vector3(5, 0, 0), shake.transform.localPosition);
		Assert.Equal(Quaternion.identity, shake.transform.localRotation);
	}

	[Fact]
	public void ClockControllersFollowTheTimeOfDay()
	{
		// Clock time is in seconds: 6 × 3600 is six o'clock, and speed 3600 runs an hour per real
		// second.
		var clock = Build<Clock>("Clock", c => { c.time = 6 * 3600; c.speed = 3600; });
		var clip = new AnimationClip { name = "Day", length = 10 };
		var anim = Build<ClockAnimationController>("Sky", a => { a.gameObject.AddComponent<Animation>().clip = clip; a.clock = clock; a.unit = Clock.TimeUnit.Day; });
		var sun = Build<TransformBlender>("Sun", b => { b.values = new[] { 0f, 12f }; b.max = 24; b.transforms = new[] { Point("Midnight", Vector3.zero), Point("Noon", new Vector3(0, 12, 0)) }; });
		var blender = Build<ClockBlenderController>("SunDriver", c => { c.clock = clock; c.unit = Clock.TimeUnit.Hour; c.blenders = new PairBlender[] { sun }; });
		// The curve rises linearly from 0 at minute 0 to 1 at minute 1440, so minute 540 gives 540
		// / 1440 = 9/24.
		var shader = Build<ClockShaderBlendController>("Water", c => { c.gameObject.AddComponent<MeshRenderer>(); c.clock = clock; c.unit = Clock.TimeUnit.Minute; c.curve = new AnimationCurve(new Keyframe(0, 0, 1f / 1440, 1f / 1440), new Keyframe(1440, 1, 1f / 1440, 1f / 1440)); });

		StandIn.Run(3);
		// Three seconds at an hour a second: nine o'clock, give or take the frame order.
		Near(9, clock.GetUnitTime(Clock.TimeUnit.Hour), 0.1f);
		Near(9 * 60, clock.GetUnitTime(Clock.TimeUnit.Minute), 6);
		Near(9f / 24, anim.animation["Day"].normalizedTime, 0.005f);
		// The clip is driven by setting its time from the clock rather than by playing, so its
		// speed stays 0.
		Assert.Equal(0, anim.animation["Day"].speed);
		// Hour 9 is three quarters of the way from the 0 stop to the 12 stop, so y = 12 × 0.75 =
		// 9.
		Near(9, sun.transform.position.y, 0.1f);
		Near(9f / 24, shader.GetComponent<Renderer>().material.GetFloat("_Blend"), 0.005f);

		// Midnight wraps round to the start of the day.
		StandIn.Run(16);
		// Sixteen more hours give 9 + 16 = 25, which wraps to 1.
		Near(1, clock.GetUnitTime(Clock.TimeUnit.Hour), 0.1f);
		Near(1, sun.transform.position.y, 0.1f);
	}

	[Fact]
	public void TimerControllersFollowTheTimersProgress()
	{
		// With a 2 s duration, one second at the default rate is halfway.
		var timer = Build<Timer>("Timer", t => t.duration = 2);
		var clip = new AnimationClip { name = "Melt", length = 4 };
		var anim = Build<TimerAnimationController>("Candle", a => { a.gameObject.AddComponent<Animation>().clip = clip; a.timer = timer; });
		var flame = Build<TransformBlender>("Flame", b => { b.values = new[] { 0f, 3f }; b.max = 4; b.transforms = new[] { Point("Low", Vector3.zero), Point("High", new Vector3(0, 3, 0)) }; });
		Build<TimerBlenderController>("FlameDriver", c => { c.timer = timer; c.blenders = new PairBlender[] { flame }; });
		var wick = Build<TimerTransformController>("Wick", c => { c.timer = timer; c.accel = 1000; c.rotateRate = 90; });

		StandIn.Run(1);
		Near(0.5f, timer.normalizedTime, 0.02f);
		// Clip time follows progress: 0.5 × length 4 = 2.
		Near(2, anim.animation["Melt"].time, 0.1f);
		// Progress 0.5 on a 0–4 scale is 2, two thirds of the way from the 0 stop to the 3 stop,
		// so y = 2.
		Near(2, flame.transform.position.y, 0.1f);
		// The expected wick scale is 0.5 at halfway and 0 at the end. Its turn after one second at
		// rotateRate 90 is about 90°.
		Near(0.5f, wick.scale, 0.02f);
		Near(90, wick.transform.eulerAngles.y, 3);

		timer.rate = 0;
		StandIn.Run(1);
		Near(0.5f, timer.normalizedTime, 0.02f);
		// At rate 0 the timer stops, and so does the wick's rotation.
		Near(90, wick.transform.eulerAngles.y, 3);

		timer.rate = 2;
		StandIn.Run(1);
		// At double rate the remaining second of duration passes in half a second, and progress
		// stops at exactly 1.
		Assert.Equal(1, timer.normalizedTime);
		Near(4, anim.animation["Melt"].time);
		Near(0, wick.scale, 0.01f);

		// Once disabled, the animation no longer listens.
		anim.enabled = false;
		timer.normalizedTime = 0;
		Near(4, anim.animation["Melt"].time);
	}
}
