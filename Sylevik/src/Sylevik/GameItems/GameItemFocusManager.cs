/*
 * Remembers one selected GameItem per focus id, where the focus id also names the group its items
 * are looked up in. Selections are cached in memory and saved in PlayerPrefs under
 * "<focusId>_Focus", so they survive restarts.
 */
using UnityEngine;
using System.Collections.Generic;
using Sylevik.Core;

namespace Sylevik.GameItems {

	public static class GameItemFocusManager {
		public delegate void OnFocusChange(GameItem info, string focusId);

		public static event OnFocusChange onFocusSet = delegate(GameItem info, string focusId) {};
		public static event OnFocusChange onFocusChange = delegate(GameItem info, string focusId) {};

		const string PLAYER_PREFS_FORMAT = "{0}_Focus";
		static Dictionary<string, GameItem> focusedItems = new Dictionary<string, GameItem>();

		/// <summary>
		/// The defaultItem fallback is not stored, so it stays the answer until SetFocus is called.
		/// </summary>
		public static GameItem GetFocus(string focusId, string defaultItem) {
			GameItem info = GetFocus(focusId);
			if (info == null)
				return GameItemGroup.Get(focusId)[defaultItem];
			return info;
		}

		public static GameItem GetFocus(string focusId) {
			if (focusedItems.ContainsKey(focusId))
				return focusedItems[focusId];

			string key = string.Format(PLAYER_PREFS_FORMAT, focusId);
			if (PlayerPrefs.HasKey(key)) {		
				string storedId = PlayerPrefs.GetString(key);
				// An empty saved string stands for a cleared focus and caches null, so later calls
				// return null without reading PlayerPrefs.
				focusedItems[focusId] = (string.IsNullOrEmpty(storedId)) ? null : GameItemGroup.Get(focusId)[storedId];
				return focusedItems[focusId];
			}

			return null;
		}

		public static void SetFocus(GameItem item, string focusId) {
			// Saving and onFocusChange happen only when the item differs from the cached one;
			// onFocusSet fires on every call. A null item is saved as an empty string.
			if (!focusedItems.ContainsKey(focusId) || focusedItems[focusId] != item) {
				focusedItems[focusId] = item;

				string id = item != null ? item.id : string.Empty;
				PlayerPrefs.SetString(string.Format(PLAYER_PREFS_FORMAT, focusId), id);
				onFocusChange(item, focusId);
			}
			onFocusSet(item, focusId);
		}
	}
}
