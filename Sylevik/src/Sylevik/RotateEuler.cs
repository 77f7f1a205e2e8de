/*
 * Turns this object about one chosen axis at rate degrees per second, writing a fresh Euler vector
 * each frame in local or world space.
 */
using UnityEngine;

namespace Sylevik 
{
	public class RotateEuler : MonoBehaviour 
	{
		public Axis axis;
		public float rate;

		private float _angle;
		public float angle 
		{
			get 
			{
				return _angle;
			}
			set 
			{
				_angle = value;
                // Wraps the angle into 0..360: -30 becomes 330 and 725 becomes 5.
                if(_angle < 0) 
                {
                    _angle += 360;
                }

				_angle %= 360;
			}
		}

		public bool localSpace = true;
		public Vector3 eulerAngles 
		{
			get 
			{
				return localSpace ? transform.localEulerAngles : transform.eulerAngles;
			}

			set 
			{
				if(localSpace) 
				{
					transform.localEulerAngles = value;
				}
				else 
				{
					transform.eulerAngles = value;
				}
			}
		}

		private void Update() 
		{
			// With rate zero nothing is written, so the rotation is left as it is.
			if(rate != 0) 
			{
				this.angle += rate * Time.deltaTime;

				Vector3 euler = Vector3.zero;
				// Axis values 0, 1 and 2 index x, y and z, and the other two angles are written as
				// zero. So axis Y at 90 gives (0, 90, 0) and clears any tilt on X or Z.
				euler[(int)axis] = this.angle;

				eulerAngles = euler;
			}
		}
		
		public enum Axis 
		{
			X = 0,
			Y = 1,
			Z = 2
		};
	}
}
