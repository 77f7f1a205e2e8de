/*
 * Checks the components that steer a transform toward targets: aiming and looking, the Match*
 * followers snapping (accel -1) or easing, sleeping followers, nearest-target snapping for one
 * transform or a group, smooth damping, and a rigidbody chased by force. Each test builds objects,
 * advances frames with StandIn and compares transforms. A frame here lasts 1/30 s, as the easing
 * check shows.
 */
using Sylevik;
using Sylevik.Core;
using UnityEngine;
using Xunit;

/// <summary>Aiming, looking and the Match* followers, snapping to targets and smooth damping.</summary>
public class FollowTests : LooseComponentTest
{
	[Fact]
	public void AimConstraintsFaceTargetAndMainCamera()
	{
		var target = Point("Target", new Vector3(5, 0, 0));
		var aim = Build<AimConstraint>("Aim", a => a.target = target, new Vector3(0, 0, 0));
		MainCamera(new Vector3(0, 0, -10));
		var billboard = Build<AimAtMainCamera>("Billboard", null, new Vector3(0, 0, 0));
		StandIn.Frame();

		Near(Vector3.right, aim.transform.forward);
		// The billboard at the origin faces the camera at z -10, so its forward is -z.
		Near(Vector3.back, billboard.transform.forward);

		target.position = new Vector3(0, 5, 5);
		StandIn.Frame();
		// Toward (0,5,5), normalised.
		Near(new Vector3(0, 1, 1).normalized, aim.transform.forward);
	}

	[Fact]
	public void LookAtObjectFollowsItsTargetWhileContinuous()
	{
		var target = Point("Target", new Vector3(0, 0, -5));
		var look = Build<LookAtObject>("Looker", l => { l.target = target; l.continuousUpdate = true; });
		StandIn.Frame();
		Near(Vector3.back, look.transform.forward);

		target.position = new Vector3(3, 0, 0);
		StandIn.Frame();
		Near(Vector3.right, look.transform.forward);
	}

	[Fact]
	public void FollowersSnapOrEaseToTheirTargets()
	{
		var target = Point("Target", new Vector3(4, 2, 0));
		target.rotation = Quaternion.Euler(0, 90, 0);
		var other = Point("Other", new Vector3(0, 2, 4));
		var snapper = Build<MatchTransformWorld>("Snapper", m => { m.target = target; m.accel = -1; });
		var easer = Build<MatchPositionWorld>("Easer", m => { m.target = target; m.accel = 5; });
		var perAxis = Build<MatchPositionWorldPerAxis>("PerAxis", m => { m.target = target; m.accel = 100; m.perAxisAccel = new Vector3(1, 0, 1); });
		var turner = Build<MatchRotationLocal>("Turner", m => { m.target = target; m.accel = -1; });
		// Middle follows the midpoint of its two targets, (4,2,0) and (0,2,4).
		var middle = Build<MatchTransformMiddle>("Middle", m => { m.target = target; m.otherTarget = other; m.accel = -1; });
		var upright = Build<MatchRotateToAxis>("Upright", m => m.axis = Vector3.right);
		var targetCam = Build<Camera>("TargetCam", c => c.fieldOfView = 30);
		var cam = Build<MatchCamera>("Cam", m => { m.gameObject.AddComponent<Camera>().fieldOfView = 60; m.target = targetCam; m.accel = 10; });

		StandIn.Frame();
		Near(target.position, snapper.transform.position);
		Assert.True(Quaternion.Angle(target.rotation, snapper.transform.rotation) < 0.01f);
		Assert.True(Quaternion.Angle(target.rotation, turner.transform.rotation) < 0.01f);
		Near(new Vector3(2, 2, 2), middle.transform.position);
		Near(Vector3.right, upright.transform.up);
		// Easing covers accel * deltaTime of the gap in a frame.
		Near(target.position * (5f / 30f), easer.transform.position);
		// x covers 100 * 1/30 > 1 of its gap in one frame and lands on 4. y has factor 0 and stays
		// at 0.
		Near(new Vector3(4, 0, 0), perAxis.transform.position);

		StandIn.Run(3);
		Near(target.position, easer.transform.position);
		// Field of view eases from 60 to the target camera's 30.
		Near(30, cam.GetComponent<Camera>().fieldOfView, 0.01f);
		Assert.Equal(0, perAxis.transform.position.y);
	}

	[Fact]
	public void SleepingFollowerWaitsForWakeUp()
	{
		var target = Point("Target", new Vector3(1, 0, 0));
		var follower = Build<MatchPositionWorld>("Follower", m => { m.target = target; m.accel = -1; m.sleep = true; });
		// 2.5 seconds with the target still puts the follower to sleep.
		StandIn.Run(2.5f);

		target.position = new Vector3(3, 0, 0);
		StandIn.Run(0.5f);
		// While asleep, it ignores the target's move.
		Near(new Vector3(1, 0, 0), follower.transform.position);

		follower.WakeUp();
		StandIn.Frame();
		Near(new Vector3(3, 0, 0), follower.transform.position);
	}

	[Fact]
	public void TransformFollowersStayAwakeWhileTheTargetOnlyTurns()
	{
		var target = Point("Target", new Vector3(2, 0, 0));
		var world = Build<MatchTransformWorld>("World", m => { m.target = target; m.accel = -1; m.sleep = true; });
		var local = Build<MatchTransformLocal>("Local", m => { m.target = target; m.accel = -1; m.sleep = true; });
		// A target that only turns, 2 degrees a frame, still counts as moving and keeps both
		// followers awake.
		for (int i = 0; i < 120; i++)
		{
			target.Rotate(0, 2, 0);
			StandIn.Frame();
		}
		Assert.True(Quaternion.Angle(target.rotation, world.transform.rotation) < 0.01f);
		Assert.True(Quaternion.Angle(target.rotation, local.transform.rotation) < 0.01f);

		// Still in both channels, they fall asleep.
		StandIn.Run(2.5f);
		target.Rotate(0, 30, 0);
		StandIn.Frame();
		// After 2.5 still seconds both are asleep, and neither follows a 30 degree turn.
		Assert.True(Quaternion.Angle(target.rotation, world.transform.rotation) > 29);
	}

	[Fact]
	public void SnapToTransformEasesOntoTheNearestTarget()
	{
		var near = Point("Near", new Vector3(2, 0, 0));
		near.rotation = Quaternion.Euler(0, 45, 0);
		var far = Point("Far", new Vector3(-9, 0, 0));
		// Far is listed first, but the nearest target wins, so closestIndex is 1.
		var snap = Build<SnapToTransform>("Snap", s => { s.targets = new[] { far, near }; s.accel = 10; s.snapRotation = true; });
		Transform found = null, snapped = null;
		snap.onTargetFound += t => found = t;
		snap.onTargetSnap += t => snapped = t;

		// Run picks the target and raises both events at once.
		snap.Run();
		Assert.Same(near, found);
		Assert.Same(near, snapped);
		Assert.Equal(1, snap.closestIndex);
		StandIn.Run(0.1f);
		// After 0.1 s at accel 10 it is only partway there.
		Assert.True(snap.transform.position.x > 0.5f && snap.transform.position.x < 2);
		StandIn.Run(3);
		Assert.True(near.position == snap.transform.position);
		Assert.True(near.rotation == snap.transform.rotation);

		snap.targets = new Transform[0];
		// With no targets, closestIndex falls back to -1.
		snap.Run();
		Assert.Equal(-1, snap.closestIndex);
	}

	[Fact]
	public void SnapTransformGroupBringsItsNearestMemberOntoTheTarget()
	{
		var target = Point("Target", new Vector3(10, 0, 0));
		var group = new GameObject("Group");
		group.SetActive(false);
		var a = Point("A", new Vector3(-1, 0, 0), group.transform);
		var b = Point("B", new Vector3(1, 0, 0), group.transform);
		var snap = group.AddComponent<SnapTransformGroup>();
		snap.target = target;
		snap.smoothTime = 0.1f;
		Transform changedTo = null;
		snap.onTargetChange += t => changedTo = t;
		// The marker moves to (0,3,0) only when its Run is called through the trigger.
		var marker = Build<SetPosition>("Marker", p => p.position = new Vector3(0, 3, 0));
		var trigger = group.AddComponent<SnapTransformGroupTrigger>();
		trigger.snapper = snap;
		trigger.targetChangedMethods = new[] { new ObjectMethod(marker, "Run") };
		// Snapper, trigger and their fields are set while the group is inactive, so everything is
		// in place when it activates.
		group.SetActive(true);

		// B, at +1, is nearest the target at 10, so the group's goal is 10 - 1 = 9.
		Near(new Vector3(9, 0, 0), snap.Position);
		StandIn.Run(2);
		Near(target.position, b.position, 0.01f);
		// The first pick raises no change event and does not call the marker.
		Assert.Null(changedTo);
		Assert.Equal(Vector3.zero, marker.transform.position);

		target.position = new Vector3(7, 0, 0);
		// With the group near 9, A sits at 8 and B at 10. A is 1 from the target at 7 and B is 3,
		// so A becomes nearest and the trigger calls the marker.
		snap.UpdateClosestTransform();
		Assert.Same(a, changedTo);
		Assert.Equal(new Vector3(0, 3, 0), marker.transform.position);
		StandIn.Run(2);
		// The group settles at 8, so A lands on 7.
		Near(target.position, a.position, 0.01f);
	}

	[Fact]
	public void SmoothDampPositionArrivesExactly()
	{
		var damp = Build<SmoothDampPosition>("Damp", d => { d.position = new Vector3(0, 4, 0); d.smoothTime = 0.2f; });
		StandIn.Frame();
		// One frame moves it only partway.
		Assert.True(damp.transform.position.y > 0 && damp.transform.position.y < 4);
		StandIn.Run(3);
		Near(new Vector3(0, 4, 0), damp.transform.position, 0.01f);
	}

	[Fact]
	public void RigidbodyFollowChasesItsTargetAndPausesItsBody()
	{
		var target = Point("Target", new Vector3(10, 0, 0));
		var follow = Build<RigidbodyFollow>("Ball", f => { f.gameObject.AddComponent<Rigidbody>().useGravity = false; f.target = target; f.force = 2; f.maxForce = 3; });
		StandIn.Frame();
		Assert.Equal(new Vector3(6, 0, 0), follow.rigidbody.velocity);
		StandIn.Run(3);
		Near(target.position, follow.transform.position, 0.1f);

		target.position = new Vector3(10, 0, 10);
		StandIn.Frame();
		var velocity = follow.rigidbody.velocity;
		// Pausing makes the body kinematic and freezes it; unpausing restores the velocity it had.
		follow.OnPause();
		var paused = follow.transform.position;
		StandIn.Run(1);
		Assert.Equal(paused, follow.transform.position);
		Assert.True(follow.rigidbody.isKinematic);

		follow.OnUnpause();
		Assert.False(follow.rigidbody.isKinematic);
		Assert.Equal(velocity, follow.rigidbody.velocity);
		StandIn.Run(3);
		Near(target.position, follow.transform.position, 0.1f);
	}
}
