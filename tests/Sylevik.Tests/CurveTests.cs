/*
 * Checks Curve evaluation for the default, linear and B-spline types, open and closed, against
 * four points forming three legs of length 2. Also checks curves driven by scene nodes, and that
 * AttachToCurve moves and turns its object onto a CurveObject's curve.
 */
using Sylevik.Curves;
using UnityEngine;
using Xunit;

/// <summary>Sylevik.Curves: evaluating the curve types and placing an object on a curve.</summary>
public class CurveTests : LooseComponentTest
{
	static readonly Vector3[] points = { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 2), new Vector3(4, 0, 2) };

	[Fact]
	public void CurvesRunThroughTheirPoints()
	{
		var catmull = new Curve { pts = points };
		var linear = new Curve { pts = points, type = Curve.Type.Linear };
		var bspline = new Curve { pts = points, type = Curve.Type.BSpline };
		for (int i = 0; i < 3; i++)
		{
			Near(points[i], catmull.Evaluate(i / 3f));
			Near(points[i], linear.Evaluate(i / 3f));
		}
		Near(points[3], catmull.Evaluate(0.99999f), 0.01f);
		// t 0.5 is halfway along the middle leg, from (2,0,0) to (2,0,2).
		Near(new Vector3(2, 0, 1), linear.Evaluate(0.5f));
		Near(points[0], bspline.Evaluate(0));
		Near(points[3], bspline.Evaluate(0.99999f), 0.01f);
		// Between its ends a B-spline is pulled toward its control points without passing through them.
		var mid = bspline.Evaluate(0.5f);
		Assert.InRange(mid.x, 1, 3);
		Assert.InRange(mid.z, 0.2f, 1.8f);

		var closed = new Curve { pts = points, type = Curve.Type.Linear, closed = true };
		// A closed curve adds a fourth leg back to the start. 0.875 * 4 = 3.5 is the middle of
		// that leg, from (4,0,2) to (0,0,0).
		Near(new Vector3(2, 0, 1), closed.Evaluate(0.875f));
		// Three legs of 2 each.
		Assert.Equal(6, linear.Length());
		Assert.Equal(2, linear.GetIndexClosestToPoint(new Vector3(2.2f, 0, 1.9f)));
		Near(0.5f, linear.GetProgressAtPoint(new Vector3(2.1f, 0, 1), 101), 0.01f);
	}

	[Fact]
	public void CurveFollowsNodesInTheScene()
	{
		var a = Point("A", new Vector3(0, 1, 0));
		var b = Point("B", new Vector3(0, 3, 0));
		var curve = new Curve { type = Curve.Type.Linear, useNodes = true, nodes = new[] { a, b } };
		Near(new Vector3(0, 2, 0), curve.Evaluate(0.5f));
		b.position = new Vector3(0, 5, 0);
		// Node positions are read at each evaluation, so moving B to y 5 moves the midpoint to y
		// 3.
		Near(new Vector3(0, 3, 0), curve.Evaluate(0.5f));
	}

	[Fact]
	public void AttachToCurvePlacesItsObjectAtT()
	{
		var path = Build<CurveObject>("Path", c => c.curve = new Curve { pts = points, type = Curve.Type.BSpline });
		var rider = Build<AttachToCurve>("Rider", r => { r.curveObject = path; r.continuousUpdate = true; });
		StandIn.Frame();
		Near(points[0], rider.transform.position);
		// At t 0 the first leg runs along +x, and the rider faces that way.
		Near(Vector3.right, rider.transform.forward);

		rider.t = 0.5f;
		// No frame runs in between, so setting t places the rider at once.
		Near(path.curve.Evaluate(0.5f), rider.transform.position);

		path.curve.type = Curve.Type.Linear;
		rider.rotate = false;
		StandIn.Frame();
		Near(new Vector3(2, 0, 1), rider.transform.position);
	}
}
