/*
 * Describes game items by id and measures how many of each a player holds, without storing any
 * count in the item itself. Counts are read and written through an ICountModel and limits through
 * an IMaxCountModel: the item's own model wins, then the static default, then BasicCountModel.main
 * or BasicMaxCountModel.main. Items are found only through the "all" GameItemGroup, so an item
 * must be added there before Get, the requirement checks or the proxy code can see it. Free-form
 * attributes live in the data dictionary, and each write through the indexer raises onChange via
 * Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Sylevik.Core;

namespace Sylevik.GameItems {
	/// <summary>
	/// 1 index of Resources is an item, Players hold quantities of each 
	/// </summary>
	[Serializable]
	public class GameItem {

		// these interfaces are in case we need to keep track of how many items someone has in multiple ways,
		// for example, during gameplay track your currency in your local memory, and when in the shop track your currency
		// on the server where you cant cheat.
		[Serializable]
		public class IDCount {
			public string id;
			public int count;
		}

		// keeps track of how many items someone has
		public interface ICountModel {
			string[] ids { get; }
			int GetCount(string id);
			/// <summary>
			/// Returns the count actually stored, which Add compares with the old count to report
			/// whether anything changed, so a model may clamp or refuse the value.
			/// </summary>
			int SetCount(string id, int newCount);
		}

		/// <summary>
		/// Shared count model for every item whose countModel is null; when this is also null,
		/// GetDefaultCountModel falls back to BasicCountModel.main.
		/// </summary>
		public static ICountModel defaultCountModel = null;

		// override to keep track of item quantites separately
		public ICountModel countModel = null;

		// internal model controller, should not use directly
		public static event Action<ICountModel, string, int, int> onCountChange = delegate {};

		// keeps track of how many of an item you can hold
		public interface IMaxCountModel {
			/// <summary>
			/// A negative result means no limit: Full then returns false and Add skips the upper
			/// clamp.
			/// </summary>
			int GetMaxCount(string id);
		}

		/// <summary>
		/// Shared limit model for items without their own maxCountModel; null falls back to
		/// BasicMaxCountModel.main.
		/// </summary>
		public static IMaxCountModel defaultMaxCountModel = null;

		// override to keep track of max possible item quantites separately
		public IMaxCountModel maxCountModel = null;

		public string id;
		public int maxCount = 1;
		[SimpleArray]
		public IDCount[] requiredItems;

		// some attrs
		public Dictionary<string, object> data;

		/// <summary>
		/// Raised by Update, which SetData calls after each attribute write; GameItemProxy
		/// subscribes to it to refresh its own listeners.
		/// </summary>
		public event Action onChange;

		/// <summary>
		/// Looks the id up in the "all" group, which is created empty on first access; an unknown
		/// id returns null rather than throwing.
		/// </summary>
		public static GameItem Get(string id) {
			return GameItemGroup.all[id];
		}

		public static string GetStringValue(string id, string key) {
			return Get(id)[key] as string;
		}

		/// <summary>
		/// Returns defaultValue when the item is unknown or when the attribute is missing or not a
		/// string.
		/// </summary>
		public static string GetStringValue(string id, string key, string defaultValue) {
			GameItem item = Get(id);
			if (item != null)
				return item[key] as string ?? defaultValue;
			return defaultValue;
		}

		/// <summary>
		/// A null array counts as met, and so does an empty one, since All over no elements is
		/// true; otherwise every entry must be met in the same model.
		/// </summary>
		public static bool AreItemCountsMet(IDCount[] counts, ICountModel model = null) {
			if (counts == null) return true;
			if (model == null) {
				model = GetDefaultCountModel();
			}

			return counts.All(c => IsItemCountMet(c, model));
		}

		/// <summary>
		/// A null entry passes and an unknown item id fails. Example: requiring 3 when the model
		/// reports 5 gives true, requiring 6 gives false.
		/// </summary>
		public static bool IsItemCountMet(IDCount count, ICountModel model = null) {
			if (count == null) return true;
			if (model == null) {
				model = GetDefaultCountModel();
			}

			GameItem item = GameItemGroup.all[count.id];

			return (item != null && item.Count(model) >= count.count);
		}

		public static bool IsItemCountEqual(string id, int count, ICountModel model = null) {
			return IsItemCountEqual(new IDCount() { id = id, count = count }, model);
		}

		/// <summary>
		/// Same lookup as IsItemCountMet but needs an exact match, so holding 5 when 3 is asked
		/// gives false.
		/// </summary>
		public static bool IsItemCountEqual(IDCount count, ICountModel model = null) {
			if (count == null) return true;
			if (model == null) {
				model = GetDefaultCountModel();
			}

			GameItem item = GameItemGroup.all[count.id];

			return (item != null && item.Count(model) == count.count);
		}

		/// <summary>
		/// Logs the new count and forwards it to onCountChange, which GameItemProxy listens to; the
		/// empty default delegate lets it fire with no subscribers.
		/// </summary>
		public static void InternalModelCountChange(ICountModel model, string id, int oldCount, int newCount) {
			Debug.Log(string.Format("Set '{0}' count: {1}, model: {2}", id, newCount, model));
			onCountChange(model, id, oldCount, newCount);
		}

		public static ICountModel GetDefaultCountModel() {
			if (defaultCountModel != null)
				return defaultCountModel;

			return BasicCountModel.main;
		}

		public ICountModel currentCountModel {
			get {
				if (countModel != null)
					return countModel;

				return GetDefaultCountModel();
			}
		}

		public static IMaxCountModel GetDefaultMaxCountModel() {
			if (defaultMaxCountModel != null)
				return defaultMaxCountModel;

			return BasicMaxCountModel.main;
		}

		public IMaxCountModel currentMaxCountModel {
			get {
				if (maxCountModel != null)
					return maxCountModel;

				return GetDefaultMaxCountModel();
			}
		}

		public object this[string key] {
			get {
				return GetData(key);
			}
			set {
				SetData(key, value);
			}
		}

		/// <summary>
		/// Returns null both for a missing key and for a key stored with a null value; ContainsKey
		/// tells them apart.
		/// </summary>
		protected object GetData(string key) {
			object d = null;
			if (data != null && data.TryGetValue(key, out d)) {
				return d;
			}
			return null;
		}

		/// <summary>
		/// Creates the dictionary on first write, then calls Update, so each attribute write raises
		/// onChange once.
		/// </summary>
		protected void SetData(string key, object val) {
			if (data == null)
				data = new Dictionary<string, object>();
			data[key] = val;
			Update();
		}

		public bool ContainsKey(string key) {
			if (data == null) return false;
			return data.ContainsKey(key);
		}

		public override string ToString() {
			return base.ToString() + " (" + id + ")";
		}
			
		public virtual void Update() {
			if (onChange != null)
				onChange();
		}

		/// <summary>
		/// Returns the first group other than "all" that holds this id, in the order the registry
		/// yields groups, or null when only "all" holds it.
		/// </summary>
		public GameItemGroup Group() {
			foreach(GameItemGroup group in GameItemGroup.AllGroups()) {
				if (group.name == "all") continue;
				if (group.Contains(id))
					return group;
			}
			return null;
		}

		public bool Empty() { return Empty(currentCountModel); }
		public bool Empty(ICountModel model) {
			return Count(model) == 0;
		}

		public bool Full() { return Full(currentCountModel, currentMaxCountModel); }
		/// <summary>
		/// Example: max 10 and count 10 gives true; a negative max never reports full.
		/// </summary>
		public bool Full(ICountModel countModel, IMaxCountModel maxCountModel) {
			int maxCount = MaxCount(maxCountModel);
			if (maxCount < 0) return false;

			return Count(countModel) >= maxCount;
		}

		public bool Remove(int amount = 1) { return Remove(amount, currentCountModel, currentMaxCountModel); }
		/// <summary>
		/// Implemented as Add of the negated amount, so removal shares its clamping: removing 10
		/// from 4 leaves 0.
		/// </summary>
		public bool Remove(int amount, ICountModel countModel, IMaxCountModel maxCountModel) {
			return Add(-amount, countModel, maxCountModel);
		}

		public bool Add(int amount = 1) { return Add(amount, currentCountModel, currentMaxCountModel); }
		/// <summary>
		/// Clamps the new count to at least 0 and, when the max is not negative, to at most the
		/// max, then writes it. Example: count 4, amount 3, max 5 gives 7, clamped to 5, and true;
		/// at count 5 the result is again 5 and Add returns false.
		/// </summary>
		public bool Add(int amount, ICountModel countModel, IMaxCountModel maxCountModel) {
			int curCount = Count(countModel);
			int mc = MaxCount(maxCountModel);
			
			int newCount = Mathf.Max(curCount + amount, 0);
			if (mc >= 0 && newCount > mc) {
				newCount = mc;
			}

			int actual = SetCount(newCount, countModel);

			return curCount != actual;
		}

		public bool HasRequiredItems() {
			return HasRequiredItems(currentCountModel);
		}

		public bool HasRequiredItems(ICountModel model) {
			return AreItemCountsMet(requiredItems, model);
		}

		public int MaxCount() { return MaxCount(currentMaxCountModel); }
		public int MaxCount(IMaxCountModel model) {
			return model.GetMaxCount(this.id);
		}

		public int Count() { return Count(currentCountModel); }
		public int Count(ICountModel model) {
			return model.GetCount(this.id);
		}

		public int SetCount(int newCount) { return SetCount(newCount, currentCountModel); }
		public int SetCount(int newCount, ICountModel model) {
			return model.SetCount(this.id, newCount);
		}
	}
}
