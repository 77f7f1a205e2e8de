using Sylevik;
using Sylevik.Core;
using Sylevik.Math;
using UnityEngine;
using Xunit;

/// <summary>Constant motion and spin, timed tweens, placing, and keeping or restoring a pose.</summary>
public class MotionTests : LooseComponentTest
{
	[Fact]
	public void RotateEulerSpinsOneAxisAtItsRate()
	{
		// At 90°/s, 1.5 s gives 135°. Another 3 s adds 270°, giving 405°, which Unity reports as
		// 45°.
		var spin = Build<RotateEuler>("Spin", r => { r.axis = RotateEuler.Axis.Y; r.rate = 90; });
		StandIn.Run(1.5f);
		Near(135, spin.transform.localEulerAngles.y, 0.1f);
		StandIn.Run(3);
		Near(45, spin.transform.localEulerAngles.y, 0.1f);
	}

	[Fact]
	public void TimedTweensLandOnTheirEnds()
	{
		var mover = Build<MoveBy>("Mover", null, new Vector3(1, 0, 0));
		var turner = Build<RotateTo>("Turner");
		StandIn.Frame();
		// The move starts at (1,0,0) and adds (0,4,0) over 1 s, so it is near y = 2 at 0.5 s and
		// lands exactly on (1,4,0) once the second run passes 1 s.
		mover.MoveByOverSeconds(new Vector3(0, 4, 0), 1, false);
		turner.RotateToAngleOverSeconds(new Vector3(0, 90, 0), 1, true);

		StandIn.Run(0.5f);
		Near(2, mover.transform.position.y, 0.2f);
		Near(45, turner.transform.localEulerAngles.y, 5);
		StandIn.Run(0.6f);
		Assert.Equal(new Vector3(1, 4, 0), mover.transform.position);
		// Unity's quaternion == compares within a small tolerance, so this checks the final
		// rotation without an exact float match.
		Assert.True(Quaternion.Euler(0, 90, 0) == turner.transform.localRotation);

		// A new move replaces the running one; no time places at once.
		mover.MoveByOverSeconds(new Vector3(0, 10, 0), 1, true);
		StandIn.Run(0.5f);
		// A zero-time move places at once, taking x from 1 to 0. It also replaces the upward move,
		// so y stays short of the 14 a full move of 10 from y = 4 would reach.
		mover.MoveByOverSeconds(new Vector3(-1, 0, 0), 0, true);
		StandIn.Run(1);
		Assert.True(mover.transform.position.y > 5 && mover.transform.position.y < 14);
		Near(0, mover.transform.position.x);
	}

	[Fact]
	public void SetPositionPlacesOnStartOrRun()
	{
		var parent = Point("Parent", new Vector3(10, 0, 0));
		// The parent sits at (10,0,0). With runOnStart, "World" is placed at world (1,2,3).
		// "Local" does nothing until Run, which sets local (1,2,3), giving world (11,2,3).
		var world = Build<SetPosition>("World", s => { s.runOnStart = true; s.position = new Vector3(1, 2, 3); }, Vector3.zero, parent);
		var local = Build<SetPosition>("Local", s => { s.local = true; s.position = new Vector3(1, 2, 3); }, Vector3.zero, parent);
		StandIn.Frame();
		Near(new Vector3(1, 2, 3), world.transform.position);
		Near(new Vector3(10, 0, 0), local.transform.position);
		local.Run();
		Near(new Vector3(11, 2, 3), local.transform.position);
	}

	[Fact]
	public void PersistentTransformKeepsItsPlaceAcrossDisableAndEnable()
	{
		// The local position is saved on disable under the id "kept" and restored on enable, so
		// zeroing it while the object is inactive has no lasting effect.
		var kept = Build<PersistentTransform>("Kept", p => p.id = "kept");
		kept.transform.localPosition = new Vector3(3, 0, 0);
		kept.gameObject.SetActive(false);
		kept.transform.localPosition = Vector3.zero;
		kept.gameObject.SetActive(true);
		Near(new Vector3(3, 0, 0), kept.transform.localPosition);

		// A new object with the same id, as after a scene load, takes the saved place.
		Object.DestroyImmediate(kept.gameObject);
		var again = Build<PersistentTransform>("Again", p => p.id = "kept");
		Near(new Vector3(3, 0, 0), again.transform.localPosition);
	}

	[Fact]
	public void TransformResetterRestoresTheFirstPose()
	{
		var parent = Point("Parent", new Vector3(0, 5, 0));
		// In Local space the recorded pose is the local position (1,0,0) under the parent. After
		// moving the object, scaling and rotating it and moving its parent, OnReset restores that
		// local position, the identity rotation and unit scale.
		var reset = Build<TransformResetter>("Reset", r => r.positionSpace = TransformResetter.Space.Local, new Vector3(1, 0, 0), parent);
		reset.transform.localScale = new Vector3(2, 2, 2);
		reset.transform.position = new Vector3(9, 9, 9);
		reset.transform.rotation = Quaternion.Euler(0, 30, 0);
		parent.position = Vector3.zero;

		reset.OnReset();
		Near(new Vector3(1, 0, 0), reset.transform.localPosition);
		Assert.True(reset.transform.rotation == Quaternion.identity);
		Near(Vector3.one, reset.transform.localScale);
	}

	[Fact]
	public void MoveAndRotateGoByTheirRates()
	{
		// The expected positions show that only the heading of direction counts: (0,0,2) at speed
		// 3 for 2 s moves 6 units, not 12. Later, (−5,0,0) at speed 1 for 1 s moves 1 unit.
		var mover = Build<Move>("Mover", m => { m.direction = new Vector3(0, 0, 2); m.speed = 3; });
		var stepper = Build<Move>("Stepper", m => { m.direction = Vector3.up; m.speed = 0.1f; m.fixedUpdate = true; m.worldSpace = true; });
		// Rotate starts from its 10° offset and turns 45°/s, so after 2 s it is at 100°. The noise
		// range of 0.5 to 0.5 is constant, and the test expects 100° from rate 100 over the same 2
		// s.
		var spinner = Build<Rotate>("Spinner", r => { r.offset = 10; r.rate = 45; });
		var noisy = Build<RotateWithNoise>("Noisy", r => { r.rate = 100; r.noise = new PerlinNoiseFloat(0.5f, 0.5f); });
		StandIn.Run(2);
		Near(new Vector3(0, 0, 6), mover.transform.position, 0.01f);
		Assert.True(stepper.transform.position.y > 0);
		Near(100, spinner.transform.eulerAngles.y, 0.1f);
		Near(100, noisy.transform.eulerAngles.y, 0.1f);

		// Pausing the mover's own time source freezes it while other time runs on.
		mover.timeSource.paused = true;
		StandIn.Run(1);
		Near(new Vector3(0, 0, 6), mover.transform.position, 0.01f);
		mover.timeSource.paused = false;
		mover.SetDirection(new Vector3(-5, 0, 0));
		mover.SetSpeed(1);
		StandIn.Run(1);
		Near(new Vector3(-1, 0, 6), mover.transform.position, 0.01f);
	}

	[Fact]
	public void MoveToAndScaleToFireTheirFinishedTriggers()
	{
		// Flag and banner move only when their SetPosition.Run is called through the finishing
		// trigger, so they stay at the origin until each tween ends.
		var flag = Build<SetPosition>("Flag", p => p.position = new Vector3(0, 9, 0));
		var banner = Build<SetPosition>("Banner", p => p.position = new Vector3(0, 7, 0));
		var onArrive = Build<MethodTrigger>("OnArrive", t => t.methods = new[] { new ObjectMethod(flag, "Run") });
		var onGrown = Build<MethodTrigger>("OnGrown", t => t.methods = new[] { new ObjectMethod(banner, "Run") });
		var mover = Build<MoveTo>("Mover");
		var grower = Build<ScaleTo>("Grower");
		StandIn.Frame();
		mover.MoveToOverSeconds(new Vector3(4, 0, 0), 1, false, onArrive);
		grower.ScaleToOverSeconds(new Vector3(3, 3, 3), 1, onGrown);

		StandIn.Run(0.5f);
		Near(2, mover.transform.position.x, 0.2f);
		Near(2, grower.transform.localScale.x, 0.2f);
		Assert.Equal(Vector3.zero, flag.transform.position);
		Assert.Equal(Vector3.zero, banner.transform.position);
		StandIn.Run(0.6f);
		Assert.Equal(new Vector3(4, 0, 0), mover.transform.position);
		Assert.Equal(new Vector3(3, 3, 3), grower.transform.localScale);
		Assert.Equal(new Vector3(0, 9, 0), flag.transform.position);
		Assert.Equal(new Vector3(0, 7, 0), banner.transform.position);

		// An instant move or scale is finished too.
		flag.transform.position = banner.transform.position = Vector3.zero;
		// A zero-duration tween places at once and fires its trigger within the call, with no
		// frame needed.
		mover.MoveToOverSeconds(new Vector3(1, 1, 1), 0, true, onArrive);
		grower.ScaleToOverSeconds(Vector3.one, 0, onGrown);
		Assert.Equal(new Vector3(1, 1, 1), mover.transform.localPosition);
		Assert.Equal(Vector3.one, grower.transform.localScale);
		Assert.Equal(new Vector3(0, 9, 0), flag.transform.position);
		Assert.Equal(new Vector3(0, 7, 0), banner.transform.position);
	}
}
