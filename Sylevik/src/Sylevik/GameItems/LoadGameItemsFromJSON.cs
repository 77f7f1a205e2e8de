/*
 * Loads item definitions from a JSON string whose top-level keys are group names, each mapping to
 * an array of objects that carry an "id". For every group and item passing the filters it finds
 * the item in "all", or creates it unless updateOnly is set, copies every field into it, and adds
 * new items to the named group. It raises onItemLoaded per item, onGroupLoaded per group and
 * onLoaded once, then invokes onFinish with true; onFinish gets false when nothing is parsed.
 * Parsed data is reused until refresh is asked for or ClearJSON runs.
 */
using System.Collections;
using Sylevik.ThirdParty.MiniJSON;
using Sylevik.Core;
using Sylevik.Core.Events;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sylevik.GameItems {
	public class LoadGameItemsFromJSON : MethodTriggerBase {

		public GameItemFilter[] filters;

		public static event Action<GameItem> onItemLoaded = delegate {};
		public static event Action<string> onGroupLoaded = delegate {};
		public static event Action<LoadGameItemsFromJSON> onLoaded = delegate {};

		public BoolEvent onFinish;

		public string json;
		protected Hashtable jsonData;

		/// <summary>
		/// A null json leaves jsonData unchanged, so previously parsed data stays in use.
		/// </summary>
		public virtual void LoadJSON() {
			if (json != null) {
				jsonData = (Hashtable)Json.Deserialize(json);
			}
		}

		protected virtual void LoadJSONThenItems(bool updateOnly) {
			LoadJSON();
			if (jsonData != null) {
				LoadItems(updateOnly, false);
			} else {
				onFinish.Invoke(false);
			}
		}

		public virtual void ClearJSON() {
			json = null;
			jsonData = null;
		}

		public void LoadItems() { LoadItems(false, false); }
		public void LoadItems(bool refresh) { LoadItems(false, refresh); }

		/// <summary>
		/// Parses first when refresh is set or nothing is parsed yet, then re-enters with refresh
		/// off, so parsing happens at most once per call.
		/// </summary>
		public void LoadItems(bool updateOnly, bool refresh) {
			if (refresh || jsonData == null) {
				LoadJSONThenItems(updateOnly); 
				return;
			}

			Dictionary<string, int> log = new Dictionary<string, int>();

			foreach(string grp in jsonData.Keys) {
				if (!IsGroupMatch(grp))
					continue;

				// Counts only newly created items, for the log below.
				int i = 0;
				// A group whose value is not an array adds nothing but still raises onGroupLoaded.
				ArrayList itemsJson = jsonData[grp] as ArrayList;
				if (itemsJson != null) {
					foreach(Hashtable item in itemsJson) {
						string itemId = item["id"] as string;
						// Group and id are tested against the filter list separately, so one
						// filter's group pattern and another's id pattern together let an item
						// through.
						if (!IsGroupAndItemMatch(grp, itemId))
							continue;

						bool add = false;
						GameItem gameItem = GameItem.Get(itemId);
						// With updateOnly set, ids not already in "all" are skipped, so only
						// existing items are refreshed.
						if (gameItem == null && !updateOnly) {
							gameItem = new GameItem();
							gameItem.id = itemId;
							++i;
							add = true;
						}

						if (gameItem != null) {
							// Data is applied before the group add so onItemAdded listeners
							// already see the attributes.
							ApplyGameItemData(gameItem, item);
							if (add)
								GameItemGroup.AddItemToGroup(gameItem, grp);
							onItemLoaded(gameItem);
						}
					}
				}
				if (i > 0) {
					log[grp] = i;
				}
				onGroupLoaded(grp);
			}
			if (log.Count > 0) {
				string str = "Loaded json items: ";
				foreach (string grp in log.Keys) {
					str += grp + "(" + log[grp] + "), ";
				}
				Debug.Log(str);
			}
				
			onLoaded(this);
			onFinish.Invoke(true);
		}

		/// <summary>
		/// The "id" field sets item.id; every other field goes through the indexer, which raises
		/// onChange per field, and the closing Update raises it once more.
		/// </summary>
		public void ApplyGameItemData(GameItem item, Hashtable data) {
			foreach (object k in data.Keys) {
				if (k.Equals("id")) {
					item.id = data[k] as string;
					continue;
				}

				item[k as string] = data[k];
			}
			item.Update();
		}

		/// <summary>
		/// No filters means every group and id matches.
		/// </summary>
		public bool IsGroupMatch(string grp) {
			if (filters == null || filters.Length == 0)
				return true;

			foreach (GameItemFilter filter in filters) {
				if (filter.IsGroupMatch(grp))
					return true;
			}

			return false;
		}

		public bool IsItemMatch(string id) {
			if (filters == null || filters.Length == 0)
				return true;

			foreach (GameItemFilter filter in filters) {
				if (filter.IsItemMatch(id))
					return true;
			}

			return false;
		}

		public bool IsGroupAndItemMatch(string grp, string id) {
			return IsGroupMatch(grp) && IsItemMatch(id);
		}
	}
}
