/*
 * Identifies an item through a proxy component when one is set, otherwise by id in the "all"
 * group.
 */
using UnityEngine;

namespace Sylevik.GameItems {
	[System.Serializable]
	public class GameItemReference {
		public GameItemProxy proxy;
		public string id;

		public GameItem item {
			get {
				return (proxy) ? proxy.item : GameItem.Get(id);
			}
		}
	}
}
