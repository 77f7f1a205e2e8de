/*
 * Plots a rolling history of float samples as a gizmo line inside a rectangle, with the newest
 * sample at the right edge and older ones stepping left. Add feeds the history, and Draw renders
 * it with Gizmos within position, optionally in the local frame of space.
 */
using Sylevik.Core.Extensions;
using System.Collections.Generic;
using UnityEngine;

namespace Sylevik.Debugging {

	[System.Serializable]
	public class DebugGraph {

		public		Transform				space			= null;
		public		Rect					position		= new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		public		float					min				= 0.0f;
		public		float					max				= 1.0f;
		public		bool					autoRange		= true;
		public		Color					color			= Color.white;

		public		int						steps			= 100;

		[System.NonSerialized]
		public		List<float>				values			= new List<float>();

		public float stepWidth {
			get { return 1.0f / steps; }
		}

		/// <summary>
		/// Puts the newest value first, keeps at most steps values, and with autoRange widens min
		/// and max to take it in.
		/// </summary>
		public void Add(float val) {
			values.Insert(0, val);
			if (values.Count > steps)
				values.RemoveRange(steps, values.Count - steps);
			if (autoRange) {
				min = Mathf.Min(min, val);
				max = Mathf.Max(max, val);
			}
		}

		public void Draw() {
			if (space != null) {
				// Without a space the gizmo matrix already in effect is kept.
				Gizmos.matrix = space.localToWorldMatrix;
			}

			Gizmos.color = color.WithAlpha(color.a * 0.25f);
			Gizmos.DrawWireCube(position.center, new Vector2(position.width, position.height));

			if (values.Count < 2) {
				return;
			}

			Gizmos.color = color;

			// Values are first mapped to 0..1 and then scaled into position; e.g. with steps 100,
			// sample i sits at x = (100 - i) / 100, so i=1 lands at 0.99.
			Vector2 lastPoint = TransformPoint(new Vector2(1.0f, RemapValue(values[0])));
			for (int i = 1; i < values.Count; i++) {
				Vector2 currPoint = TransformPoint(new Vector2((steps - i) * stepWidth, RemapValue(values[i])));
				Gizmos.DrawLine(lastPoint, currPoint);
				lastPoint = currPoint;
			}
		}

		private float RemapValue(float val) {
			// min maps to 0 and max to 1.
			return (val - min) / (max - min);
		}

		private Vector2 TransformPoint(Vector2 p) {
			return new Vector2(p.x * position.width + position.x, p.y * position.height + position.y);
		}
	}
}
