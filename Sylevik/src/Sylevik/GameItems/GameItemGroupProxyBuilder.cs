/*
 * Feeds every item of a named group, in insertion order, to the filtering and proxy-building steps
 * of GameItemProxyBuilder.
 */
using UnityEngine;

namespace Sylevik.GameItems {

	public class GameItemGroupProxyBuilder : GameItemProxyBuilder {
		public string groupName;

		public void BuildProxies() {
			BuildProxies(groupName);
		}

		public void BuildProxies(string groupName) {
			BuildProxies(GameItemGroup.AllItemsInGroup(groupName));
		}
	}
}
