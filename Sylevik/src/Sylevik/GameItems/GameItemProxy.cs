/*
 * Component that binds one GameItem, chosen by id or assigned directly, and forwards each relevant
 * change through its own onChange. It relays the item's onChange, count changes of the item or of
 * one of its required items, and the id being added to "all". Subscriptions are made on enable and
 * dropped on disable, and the item setter moves the onChange subscription from the old item to the
 * new one.
 */
using UnityEngine;

namespace Sylevik.GameItems {
	public class GameItemProxy : MonoBehaviour {
		[HideInInspector]
		public string id;

		public event System.Action onChange = delegate { };

		protected GameItem _item;

		/// <summary>
		/// Resolves from id on first read, so reading item before enable still works when id is
		/// set.
		/// </summary>
		public virtual GameItem item {
			get {
				if (_item == null) {
					UpdateItem();
				}
				return _item;
			}
			set {
				if (_item != value) {
					UnregisterChangeEvent();
					_item = value;
					RegisterChangeEvent();
					Changed();
				}
			}
		}

		protected virtual void OnEnable() {
			GameItemGroup.onItemAdded += OnGameItemAdded;
			GameItem.onCountChange += GameItemCountChange;
			RegisterChangeEvent();
			UpdateItem();
		}

		protected virtual void OnDisable() {
			GameItemGroup.onItemAdded -= OnGameItemAdded;
			GameItem.onCountChange -= GameItemCountChange;
			UnregisterChangeEvent();
		}

		private void RegisterChangeEvent() {
			if (_item != null) {
				_item.onChange += Changed;
			}
		}
		
		private void UnregisterChangeEvent() {
			if (_item != null) {
				_item.onChange -= Changed;
			}
		}
		
		public virtual void Changed() {
			onChange();
		}
		
		protected virtual void OnGameItemAdded(GameItemGroup grp, string id) {
			if (id.Equals(this.id) && grp.name.Equals("all")) {
				Debug.Log("item added");
				UpdateItem();
			}
		}
		
		/// <summary>
		/// Required items are checked too, so displays of HasRequiredItems update when a needed
		/// item's count moves.
		/// </summary>
		void GameItemCountChange(GameItem.ICountModel model, string id, int oldCount, int newCount) {
			GameItem gi = GameItem.Get(id);
			if (gi == item) {
				Changed();
			} else if (item != null && item.requiredItems != null) {
				for (int i=0; i<item.requiredItems.Length; i++) {
					if (gi.id.Equals(item.requiredItems[i].id)) {
						Changed();
						break;
					}
				}
			}
		}
		
		public virtual void UpdateItem() {
			if (!string.IsNullOrEmpty(id)) {
				item = GameItem.Get(id);
			}
		}
	}
}
