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
		var sun = Build<TransformBlender>("Sun", b => { b.values = new[] { 0f, 12f }; b.max = 24; b.transforms = new[] { dawn, noon }; });
		var night = new Material(Shader.Find("Night"));
		var day = new Material(Shader.Find("Day"));
		var sky = Build<MaterialBlender>("Sky", b => { b.values = new[] { 0f, 12f }; b.max = 24; b.materials = new[] { night, day }; });

		sun.val = 6;
		sky.val = 6;
		Near(new Vector3(0, 5, 0), sun.transform.position);
		Assert.True(Quaternion.Euler(45, 0, 0) == sun.transform.rotation);
		Near(new Vector3(2, 2, 2), sun.transform.localScale);
		Assert.Same(night, sky.material);

		// From the last stop the scale wraps back to the first.
		sun.val = 21;
		sky.val = 21;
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
			Assert.True((shake.transform.localPosition - new Vector3(0, 1, 0)).magnitude <= 0.1f);
			Assert.True(Quaternion.Angle(Quaternion.identity, shake.transform.localRotation) <= 1.01f);
		}
		Assert.True(moved >= 9);

		shake.FadeOut(0.5f);
		StandIn.Run(0.6f);
		Assert.False(shake.isShaking);
		var rest = shake.transform.localPosition;
		StandIn.Run(0.5f);
		Assert.Equal(rest, shake.transform.localPosition);
		Assert.True((rest - new Vector3(0, 1, 0)).magnitude < 0.01f);
	}
}
