using Sylevik.Math;
using UnityEngine;
using Xunit;

/// <summary>Keeping an object inside a TransformBounds box, hard or elastic.</summary>
public class ConstraintTests : LooseComponentTest
{
	[Fact]
	public void ConstrainTransformClampsIntoTheBox()
	{
		var box = Build<TransformBounds>("Box", b => b.size = new Vector3(10, 10, 10), new Vector3(0, 0, 0));
		var held = Build<ConstrainTransform>("Held", c => c.bounds = box, new Vector3(8, -7, 2));
		StandIn.Frame();
		Near(new Vector3(5, -5, 2), held.transform.position);

		// The object's own size keeps it that much further in.
		held.size = new Vector3(2, 2, 2);
		StandIn.Frame();
		Near(new Vector3(4, -4, 2), held.transform.position);
	}

	[Fact]
	public void ElasticConstraintSpringsBackUnderAParent()
	{
		var rig = Point("Rig", new Vector3(100, 0, 0));
		var box = Build<TransformBounds>("Box", b => b.size = new Vector3(10, 10, 10), Vector3.zero, rig);
		var elastic = Build<ConstrainTransformElastic>("Elastic", c => { c.bounds = box; c.elasticType = Interpolate.Type.Linear; c.elasticDistance = 2; }, new Vector3(6, 0, 0), rig);
		StandIn.Frame();
		Assert.True(elastic.outOfBounds);
		Near(0.5f, elastic.elasticValue.x, 0.05f);
		Assert.True(elastic.transform.localPosition.x < 6 && elastic.transform.localPosition.x > 5);
		// Pushing further out is damped, pulling in is not.
		Near(new Vector3(0.5f, 0, 0), elastic.ClampDeltaMovement(new Vector3(1, 0, 0)), 0.05f);
		Near(new Vector3(-1, 0, 0), elastic.ClampDeltaMovement(new Vector3(-1, 0, 0)));

		StandIn.Run(3);
		Near(new Vector3(105, 0, 0), elastic.transform.position, 0.01f);
	}
}
