/*
 * Adds a back action that pops the current controller's stack, doing nothing when that controller
 * is not a NavigationController.
 */
using UnityEngine;

namespace Sylevik.Scenes.Actions {
	public class NavigationActions : ViewActions {
		public void Back() {
			Back(animated);
		}
		
		public void Back(bool animated) {
			if (currentViewController is NavigationController) {
				var navigation = currentViewController as NavigationController;
				navigation.Back(animated);
			}
		}
	}
}
