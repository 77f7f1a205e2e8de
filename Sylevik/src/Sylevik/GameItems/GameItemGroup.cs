/*
 * Keeps named item groups in a static registry that each constructed group adds itself to,
 * replacing any group of the same name. The group named "all" is the master list: adding an item
 * to any other group also adds it there, and GameItem.Get searches only it. Each group keeps ids
 * in insertion order for AllItems and items for lookup by id. Adds, removes and clears raise the
 * static events that proxies and listeners refresh on. Removing an item or a group leaves the item
 * in "all".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylevik.Core;

namespace Sylevik.GameItems {

	public class GameItemGroup {
		public static Dictionary<string, GameItemGroup> instances = new Dictionary<string, GameItemGroup>();

		public static event Action<GameItemGroup, string> onItemAdded = delegate {};
		public static event Action<GameItemGroup, string> onItemRemoved = delegate {};
		public static event Action<GameItemGroup> onGroupChange = delegate {};

		public static string[] AllGroupNames() { return instances.Keys.ToArray(); }
		public static GameItemGroup[] AllGroups() { return instances.Values.ToArray(); }

		public static void UpdateAllItems() {
			all.UpdateItems();
		}

		/// <summary>
		/// Drops every group, "all" included; the next access creates a new empty "all", so
		/// GameItem.Get returns null for every id until items are added again.
		/// </summary>
		public static void ClearAllGroups() {
			instances.Clear();
		}

		public string name, title;
		public List<string> ids = new List<string>();

		public Dictionary<string, GameItem> items = new Dictionary<string, GameItem>();

		public GameItemGroup(string name) {
			this.name = name;
			instances[name] = this;
		}

		public static GameItemGroup all {
			get { return Get("all"); }
		}

		/// <summary>
		/// Null or empty names give null. With create set, a missing group is constructed, which
		/// registers itself, before the lookup.
		/// </summary>
		public static GameItemGroup Get(string name, bool create = true) {
			if (string.IsNullOrEmpty(name)) return null;
			if (!instances.ContainsKey(name)) {
				if (create)
					new GameItemGroup(name);
				else
					return null;
			}
			return instances[name];
		}

		/// <summary>
		/// Does not create the group; an unknown name gives an empty array.
		/// </summary>
		public static GameItem[] AllItemsInGroup(string name) {
			if (instances.ContainsKey(name)) {
				return instances[name].AllItems();
			}
			return new GameItem[0];
		}
	
		/// <summary>
		/// A null or empty group name puts the item in "all" only.
		/// </summary>
		public static GameItemGroup AddItemToGroup(GameItem item, string groupName) {
			if (string.IsNullOrEmpty(groupName))
				groupName = "all";

			GameItemGroup grp = Get(groupName);
			grp.AddItem(item);
			return grp;
		}
	
		public static GameItemGroup AddItemsToGroup(GameItem[] items, string groupName) {
			if (string.IsNullOrEmpty(groupName))
				groupName = "all";

			GameItemGroup grp = Get(groupName);
			grp.AddItems(items);
			return grp;
		}

		public static void Remove(string name) {
			if (instances.ContainsKey(name)) {
				instances.Remove(name);
			}
		}

		/// <summary>
		/// The result includes "all" whenever it holds the id, which GameItemFilter's group test
		/// relies on.
		/// </summary>
		public static string[] GroupsContainingItem(string id) {
			List<string> list = new List<string>();
			foreach (string g in instances.Keys) {
				if (instances[g].Contains(id))
					list.Add(g);
			}
			return list.ToArray();
		}

		public static bool Exists(string name) {
			return instances.ContainsKey(name);
		}

		public GameItem this[string id] {
			get {
				if (items != null && items.ContainsKey(id))
					return items[id];

				return null;
			}
		}

		/// <summary>
		/// Returns items in the order their ids were first added.
		/// </summary>
		public GameItem[] AllItems() {
			GameItem[] gameItems = new GameItem[ids.Count];
			for (int i=0; i<ids.Count; i++) {
				gameItems[i] = items[ids[i]];
			}
			return gameItems;
		}

		public int Count { get { return items.Count; } }

		public bool Contains(GameItem item) { return Contains(item.id); }
		public bool Contains(string id) {
			return items.ContainsKey(id);
		}

		/// <summary>
		/// Re-adding an id replaces the stored item without duplicating it in ids, and the events
		/// fire again. For any group other than "all" the item is then added to "all", so
		/// onItemAdded fires once per group.
		/// </summary>
		public void AddItem(GameItem item) {
			if (!ids.Contains(item.id)) {
				ids.Add(item.id);
			}
			items[item.id] = item;
			onItemAdded(this, item.id);
			onGroupChange(this);
			
			if (!name.Equals("all")) {
				all.AddItem(item);
			}
		}

		public void RemoveItem(GameItem item) { RemoveItem(item.id); }

		/// <summary>
		/// Events fire even when the id was absent. The item stays in "all", so GameItem.Get still
		/// finds it.
		/// </summary>
		public void RemoveItem(string id) {
			if (ids.Contains(id)) {
				ids.Remove(id);
			}
			if (items.ContainsKey(id)) {
				items.Remove(id);
			}
			onItemRemoved(this, id);
			onGroupChange(this);
		}
		
		public void AddItems(GameItem[] items) {
			for (int i=0; i<items.Length; i++) {
				AddItem(items[i]);
			}
		}

		public void RemoveItems(GameItem[] items) {
			for (int i=0; i<items.Length; i++) {
				RemoveItem(items[i]);
			}
		}

		/// <summary>
		/// Raises only onGroupChange, not onItemRemoved for each item.
		/// </summary>
		public void Clear() {
			if (items != null)
				items.Clear();
			if (ids != null)
				ids.Clear();

			onGroupChange(this);
		}

		public void UpdateItems() {
			foreach (GameItem item in items.Values) {
				item.Update();
			}
		}
	}
}
