/*
 * Each frame copies the clock's value in the chosen unit straight into every blender's val.
 */
using UnityEngine;
using Sylevik.Timing;
using Sylevik.Math;

public class ClockBlenderController : MonoBehaviour
{
	public Clock clock;

	public Clock.TimeUnit unit;

	public PairBlender[] blenders;

	void Update()
	{
		var time = clock.GetUnitTime (unit);

		foreach (var blender in blenders)
		{
			blender.val = time;
		}
	}
}
