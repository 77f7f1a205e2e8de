/*
 * Inspector-facing actions that show or hide child views by name on a chosen controller: either
 * the one registered with the Locator, when useRootController is set, or the controller of the
 * nearest View above this object. The shorter overloads use the viewName and animated fields.
 */
using UnityEngine;
using Sylevik.Core;

namespace Sylevik.Scenes.Actions {
	public class ViewActions : MonoBehaviour {
		public string viewName;
		public bool useRootController = true;
		public bool animated = true;
		
		public ViewController rootViewController {
			get { return Locator.Get<ViewController>(); }
		}
		
		public ViewController viewController {
			get {
				// Searches this object and then its parents, so the first View found up the
				// hierarchy supplies the controller.
				var view = GetComponentInParent<View>();
				if (view != null) {
					return view.controller;
				}				
				return null;
			}
		}
		
		public ViewController currentViewController {
			get { return useRootController ? rootViewController : viewController; }
		}

		public void ShowView() {
			ShowView(viewName, animated);
		}
		
		public void ShowView(string name) {
			ShowView(name, animated);
		}
		
		public void ShowView(string name, bool animated) {
			var ctrl = currentViewController;
			if (ctrl != null) {
				ctrl.ShowViewController(name, animated);
			} else {
				Debug.LogWarning("Could not find parent view", this);
			}
		}
		
		public void HideView() {
			HideView(viewName, animated);
		}
		
		public void HideView(string name) {
			HideView(name, animated);
		}
		
		public void HideView(string name, bool animated) {
			var ctrl = currentViewController;
			if (ctrl != null) {
				ctrl.HideViewController(name, animated);
			}
		}
		
		public void HideThisView() {
			HideThisView(animated);
		}
		
		public void HideThisView(bool animated) {
			// Always the enclosing view's own controller, whatever useRootController says, since
			// it is that controller which is hidden from its parent.
			var ctrl = viewController;
			if (ctrl != null && ctrl.parent != null) {
				ctrl.parent.HideViewController(ctrl, animated);
			} else {
				Debug.LogWarning("Could not hide ViewController, not found or missing parent", this);
			}
		}
	}
}
