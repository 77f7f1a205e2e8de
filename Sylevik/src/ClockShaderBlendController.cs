/*
 * Each frame remaps the clock's value through the curve and writes it to a shader float, named
 * _Blend by default, on this object's material.
 */
#region using

using UnityEngine;
using Sylevik.Timing;
using Sylevik.Math;

#endregion

public class ClockShaderBlendController : MonoBehaviour
{
	public Clock clock;

	public Clock.TimeUnit unit;

	public AnimationCurve curve;

	public string blendAttr = "_Blend";

	Renderer _renderer;

	public Renderer renderer
	{
		get
		{
            if (_renderer == null)
            {
                _renderer = this.GetComponent<Renderer>();
            }

            return _renderer;
		}
	}
	
	void Update()
	{
		var time = clock.GetUnitTime (unit);
	
		time = curve.Evaluate (time);

		// Using renderer.material gives this renderer its own material instance, so other objects
		// sharing the material are unaffected.
		renderer.material.SetFloat (blendAttr, time);
	}
}
