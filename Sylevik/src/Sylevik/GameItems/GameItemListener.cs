/*
 * Base for components that redraw when their item changes: with a proxy it follows the proxy's
 * onChange, without one it waits for the id to be added to "all". OnChange runs on every enable so
 * the display starts current.
 */
using UnityEngine;

namespace Sylevik.GameItems {
	public abstract class GameItemListener : GameItemBehaviour {
		protected virtual void OnEnable() {
			if (reference.proxy) {
				reference.proxy.onChange += OnChange;
			} else {
				GameItemGroup.onItemAdded += OnGameItemAdded;
			}
			OnChange();
		}

		protected virtual void OnDisable() {
			if (reference.proxy) {
				reference.proxy.onChange -= OnChange;
			} else {
				GameItemGroup.onItemAdded -= OnGameItemAdded;
			}
		}
		
		public virtual void OnGameItemAdded(GameItemGroup grp, string id) {
			if (id.Equals(reference.id) && grp.name.Equals("all")) {
				Debug.Log("item added here");
				OnChange();
			}
		}

		public virtual void OnChange() {}
	}
}
