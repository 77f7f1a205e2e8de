/*
 * Describes one way to leave a sketch node: a named event, or a tap that may be limited to a point
 * with a radius, a rectangle or a polygon, all in screen coordinates scaled to 0..1. Touch
 * positions are divided by the screen size and tested against the region for the interaction's
 * type, and a hit leads to targetNode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameSketchNamespace {
	[System.Serializable]
	public class Interaction {

		public enum Type { Named, Tap, TapPoint, TapRect, TapArea }
		public Type type;
		public string name;

		public bool IsTap
		{ 
			get { 
				switch (type) {
				case Type.Tap:
				case Type.TapPoint:
				case Type.TapRect:
				case Type.TapArea:
					return true;
				default: return false;
				}
			}
		}

		/// <summary>
		/// Named and plain Tap count as outputs; the other tap kinds are screen regions.
		/// </summary>
		public bool IsOutput
		{
			get {
				switch (type) {
				case Type.Named:
				case Type.Tap:
					return true;
				default: return false;
				}
			}
		}

		public Vector2 Center
		{
			get {
				// Outputs sit at the middle of the right edge, (1, 0.5).
				if (IsOutput) return new Vector2(1, 0.5f);
				else if (type == Type.TapPoint) return tapPoint;
				else if (type == Type.TapRect) return tapRect.center;
				else if (type == Type.TapArea) return GetPolyCenter(tapPoly.ToArray());
				return new Vector2(0.5f, 0.5f);
			}
		}

		public List<Vector2> tapPoly = new List<Vector2>();
		public Vector2 tapPoint;
		public float tapPointRadius;
		public Rect tapRect;

		public GameSketchNode targetNode;

		public Vector2 UnitizedPoint(Vector2 p)
		{
			return new Vector2(p.x / Screen.width, p.y / Screen.height);
		}

		public bool IsPointSuccess(Vector2 p)
		{
			p = UnitizedPoint(p);

			return IsUnitizedPointSuccess(p);
		}

		public bool IsUnitizedPointSuccess(Vector2 p)
		{
			if (!IsTap) return false;

			switch (type) {
			case Type.Tap: return true;
			case Type.TapPoint: return IsPointNearTapPoint(p);
			case Type.TapRect: return IsPointInTapRect(p);
			case Type.TapArea: return IsPointInTapArea(p);
			default: return false;
			}
		}

		public bool IsPointNearTapPoint(Vector2 p)
		{
			var d = (p - tapPoint);
			// Dividing the y offset by width/height measures the radius in width units: on a
			// 1920×1080 screen an offset of 0.1 becomes about 0.056.
			d.y /= (float)Screen.width / (float)Screen.height;
			return d.magnitude < tapPointRadius;
		}

		public bool IsPointInTapRect(Vector2 p)
		{
			return tapRect.Contains(p);
		}

		public bool IsPointInTapArea(Vector2 p)
		{
			return tapPoly.Count == 0 ? false : IsPointInPolygon(p, tapPoly.ToArray());
		}

		/// <summary>
		/// Even-odd test: counts the edges that a horizontal ray from p crosses to its left, and an
		/// odd count means inside. j trails i, so the last vertex joins back to the first.
		/// </summary>
		public bool IsPointInPolygon(Vector2 p, Vector2[] pts) {
			bool c = false;
			int j = pts.Length-1;
			for(int i=0; i<pts.Length; i++)
			{
				var pi = pts[i];
				var pj = pts[j];
				if( (pi.y < p.y && pj.y >= p.y) || (pj.y < p.y && pi.y >= p.y) )
				{
					// Computes the x where the edge crosses height p.y; the range check above
					// keeps pj.y - pi.y from being zero.
					if( pi.x + (p.y - pi.y) / (pj.y - pi.y) * (pj.x - pi.x) < p.x )
						c = !c;
				}
				j = i;
			}
			return c;
		}

		/// <summary>
		/// A plain average of the vertices, not the area centroid.
		/// </summary>
		public Vector2 GetPolyCenter(Vector2[] pts)
		{
			var center = Vector2.zero;
			foreach(var p in pts) center += p;
			center /= (float)pts.Length;
			return center;
		}
	}
}
