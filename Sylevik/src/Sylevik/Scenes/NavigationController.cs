/*
 * A controller whose children form a stack with the last child visible; showing pushes and
 * transitions from the old top, and Back pops the top and transitions to the one beneath once it
 * has loaded.
 */
using UnityEngine;

namespace Sylevik.Scenes {
	public class NavigationController : ViewController {
		public ViewController visibleViewController {
			get {
				return (children.Count > 0) ? children[children.Count - 1] : null;
			}
		}

		public override void ShowViewController(ViewController b, bool animated) {
			var previous = visibleViewController;
			AddChild(b);
			b.LoadView(() => {
				// The view already on top is shown again, not hidden into itself.
				TransitionViewController(previous == b ? null : previous, b, animated);
			});
		}
		
		public void Back() {
			Back(true);
		}
		
		public void Back(bool animated) {
			// The bottom child is never popped, so a stack of one stays as it is.
			if (children.Count > 1) {
				var previous = visibleViewController;
				previous.RemoveFromParent();
				var next = visibleViewController;
				next.LoadView(() => {
					TransitionViewController(previous, next, animated);
				});
			}
		}
	}
}
