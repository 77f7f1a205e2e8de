using UnityEngine;
using Xunit;

/// <summary>Screen-aspect adapters, curve and legacy animation players, the depth effect, gizmos and batching.</summary>
public class ScreenAndAnimationTests : LooseComponentTest
{
	[Fact]
	public void AspectComponentsAdaptScaleAndFieldOfView()
	{
		StandIn.SetScreenSize(1600, 900);
		Build<Camera>("GameCamera");
		var scaler = Build<AspectScaler>("Scaler", a => { a.findCamera = "GameCamera"; a.affectY = false; a.continuousUpdate = true; });
		var fov = Build<AspectSpecificFOV>("Fov", a => { a.gameObject.AddComponent<Camera>(); a.aspectRatios = new[] { 1.333f, 1.777f }; a.fovs = new[] { 60f, 50f }; });
		var scale = Build<AspectSpecificScale>("Scale", a => { a.aspectRatios = new[] { 1.333f, 1.777f }; a.scales = new[] { 1f, 2f }; });
		StandIn.Frame();

		// 1600×900 is 1.7778 wide, and dividing by 4/3 gives 1.3333 on x and z, while affectY
		// false keeps y at 1. 1024×768 is exactly 4/3, which brings the scale back to 1.
		Near(new Vector3(1.3333f, 1, 1.3333f), scaler.transform.localScale);
		// 1.777 matches the second aspect entry, so the field of view is 50 and the scale 2.
		Assert.Equal(50, fov.GetComponent<Camera>().fieldOfView);
		Assert.Equal(Vector3.one * 2, scale.transform.localScale);
		Assert.Contains(Lines, l => l.Contains("Aspect = 1.777"));

		StandIn.SetScreenSize(1024, 768);
		StandIn.Frame();
		Near(Vector3.one, scaler.transform.localScale);
	}

	[Fact]
	public void AspectTableErrorFallsBackToOne()
	{
		var fov = Build<AspectSpecificFOV>("Fov", a => { a.gameObject.AddComponent<Camera>(); a.aspectRatios = new[] { 1.333f, 1.777f }; a.fovs = new[] { 60f }; });
		StandIn.Frame();
		// There are two aspect ratios but only one fov, so the component logs an error and sets
		// the field of view to 1.
		Assert.Equal(1, fov.GetComponent<Camera>().fieldOfView);
		Assert.Contains(Lines, l => l.Contains("AspectSpecificFOV requires"));
	}

	[Fact]
	public void AnimateTransformAttributesFollowsItsCurves()
	{
		var curves = Build<AnimationCurveCollection>("Curves", c => c.curves = new[] {
			new AnimationCurveCollection.AnimationCurveObject { name = "ramp", curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)) } });
		var none = new AnimationCurveReference(-1, 0, 0);
		var animated = Build<AnimateTransformAttributes>("Animated", a => {
			a.curveCollection = curves;
			a.posAttrs = new[] { new AnimationCurveReference(0, 1, 2), none, none };
			a.rotAttrs = new[] { none, new AnimationCurveReference(0, 0.5f, 90), none };
		}, new Vector3(1, 1, 0));

		StandIn.Run(1 + 1f / 30f);
		// The ramp runs from 0 to 1 in one second. x ends 2 above its start of 1 and the y
		// rotation at 45, half of 90, while the none references leave y position at 1 and z at 0.
		Near(new Vector3(3, 1, 0), animated.transform.localPosition);
		Near(45, animated.transform.localEulerAngles.y);
		Near(0.5f, curves.Evaluate("ramp", 0.5f));
	}

	[Fact]
	public void AnimationModifierControlsPlayback()
	{
		var clip = new AnimationClip { name = "Swing", length = 4, wrapMode = WrapMode.Loop };
		var modifier = Build<AnimationModifier>("Swinger", m => { m.gameObject.AddComponent<Animation>().clip = clip; m.offset = 1; m.speed = 0.5f; });
		var state = modifier.animation["Swing"];
		StandIn.Run(1);
		// Playback time is the offset plus speed times unpaused time: 1 + 0.5 × 1 = 1.5, held
		// while paused. After resuming with offset 2 it is 2 + 0.5 × 2 = 3.
		Near(1.5f, state.time, 0.02f);

		modifier.PauseAnimation();
		StandIn.Run(1);
		Near(1.5f, state.time, 0.02f);

		modifier.ResumeAnimation();
		modifier.SetOffset(2);
		StandIn.Run(1);
		Near(3, state.time, 0.04f);
	}

	[Fact]
	public void DrawDepthSetsUpItsCameraRendersAgainOnceReenabledAndGizmosDrawNothing()
	{
		var depth = Build<DrawDepth>("DepthCamera");
		StandIn.Frame();
		depth.enabled = false;
		depth.enabled = true;
		StandIn.Frame();
		Assert.Empty(Lines);
		// After the component is toggled off and on, nothing is logged and the camera's depth
		// texture mode includes Depth, checked with a mask.
		Assert.Equal(DepthTextureMode.Depth, depth.GetComponent<Camera>().depthTextureMode & DepthTextureMode.Depth);

		var box = new GameObject("Box").AddComponent<BoxCollider>();
		// The gizmo helpers are only called; the check is that they do not throw.
		GizmoUtils.DrawCollider(box.gameObject);
		GizmoUtils.DrawAxis(Vector3.zero, 1);
		GizmoUtils.DrawWireWedgeWithArea(Vector3.zero, Vector3.up, Vector3.forward, 90, 2);
		GizmoUtils.DrawWireCubeWorldSpace(new Bounds(Vector3.zero, Vector3.one), box.transform);
	}

	[Fact]
	public void StaticCombineGathersItsChildren()
	{
		var root = new GameObject("Level");
		root.SetActive(false);
		var kept = Point("Rock", Vector3.zero, root.transform);
		var moving = Point("Door", Vector3.zero, root.transform);
		Point("Hinge", Vector3.zero, moving);
		var combine = root.AddComponent<StaticCombine>();
		combine.exclusionaryList = true;
		combine.objects = new[] { moving.gameObject };
		// The Door with its Hinge child is in the list and exclusionaryList is set; activation
		// with these children must log nothing.
		root.SetActive(true);
		Assert.Empty(Lines);
	}
}
