using UnityEngine;
using Sylevik.Core;
using UnityEngine.Events;

namespace Sylevik.Scenes {
	/// <summary>
	/// Flips between two child views of the enclosing view's controller, creating each on first use
	/// and loading both again before each flip, since a hidden view may have been unloaded.
	/// </summary>
	public class ToggleViews : MonoBehaviour {
		public string viewA;
		public string viewB;
		public bool animated = true;
		
		public UnityEvent onShowA;
		public UnityEvent onShowB;

		private ViewController ctrlA;
		private ViewController ctrlB;
		
		public ViewController viewController {
			get {
				var view = GetComponentInParent<View>();
				if (view != null) {
					return view.controller;
				}
				return null;
			}
		}
		
		public ViewProvider viewProvider {
			get { return Locator.Get<ViewProvider>(); }
		}
		
		/// <summary>
		/// The callback runs once both controllers are loaded; if both were already cached it runs
		/// immediately and synchronously.
		/// </summary>
		public void LoadViews(System.Action callback = null) {
			bool aLoaded = false;
			bool bLoaded = false;
			// Loads that finish within this call are answered once by the check at the end.
			bool waiting = false;
			
			if (ctrlA == null) {
				ctrlA = viewController.GetChild(viewA);
				if (ctrlA == null) {
					ctrlA = viewProvider.InstantiateViewController(viewA);
					viewController.AddChild(ctrlA);
				}
			}
			
			ctrlA.LoadView(() => {
				aLoaded = true;
				if (bLoaded && waiting && callback != null) callback();
			});

			if (ctrlB == null) {
				ctrlB = viewController.GetChild(viewB);
				if (ctrlB == null) {
					ctrlB = viewProvider.InstantiateViewController(viewB);
					viewController.AddChild(ctrlB);
				}
			}
			
			ctrlB.LoadView(() => {
				bLoaded = true;
				if (aLoaded && waiting && callback != null) callback();
			});
			
			waiting = true;
			if (aLoaded && bLoaded && callback != null) callback();
		}

		/// <summary>
		/// The isShowing checks read ctrlA and ctrlB straight after LoadViews, before any
		/// asynchronous load completes.
		/// </summary>
		public void Toggle() {
			LoadViews();

			if (ctrlA.isShowing) {
				ShowViewB();
			} else if (ctrlB.isShowing) {
				ShowViewA();
			} else {
				ShowViewA();
			}
		}

		public void ShowViewA() {
			if (enabled && (ctrlA == null || !ctrlA.isShowing)) {
				LoadViews(() => {
					if (viewController.TransitionViewController(ctrlB, ctrlA, animated)) {
						onShowA.Invoke();
					}
				});
			}
		}
		
		public void ShowViewB() {
			if (enabled) {
				LoadViews();
				
				// LoadViews was already called above, so the controllers exist by this point.
				if (ctrlB == null || !ctrlB.isShowing) {
					LoadViews(() => {
						if (viewController.TransitionViewController(ctrlA, ctrlB, animated)) {
							onShowB.Invoke();
						}
					});
				}
			}
		}
	}
}
