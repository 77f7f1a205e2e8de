/*
 * Shows or hides every renderer on this object and its children to match the toggle; renderers on
 * inactive children are skipped.
 */
#region using

using UnityEngine;

#endregion

namespace Sylevik
{
	public class ToggleRendererController : ToggleControllerBase
	{
		protected override void OnToggle(bool state)
		{
			foreach (var renderer in this.GetComponentsInChildren<Renderer>())
			{
				renderer.enabled = state;
			}
		}
	}
}
