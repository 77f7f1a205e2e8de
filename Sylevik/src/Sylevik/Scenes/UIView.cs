/*
 * A View for UI canvases that also switches every GraphicRaycaster below it on or off with input,
 * so a view with input off stops receiving UI clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using Sylevik.Core;
using Sylevik.Core.Extensions;

namespace Sylevik.Scenes {
	public class UIView : View {
		public bool managePriorities = true;
		
		protected override void Start() {
			base.Start();
			if (managePriorities) {
			}
		}
		
		public override void SetInputEnabled (bool enabled) {
			base.SetInputEnabled (enabled);
			this.SetBehavioursInChildrenEnabled<GraphicRaycaster>(enabled);
		}
	}
}
