/*
 * Defines the shared base for game item tests and checks the item registry itself: loading items
 * from JSON into groups, group membership and its events, counts held within maxCount, required
 * items, and focus remembered per slot. Items, groups, counts and focus live in static state, so
 * the base resets it in its constructor and in NewLaunch().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sylevik.Core;
using Sylevik.Economy;
using Sylevik.GameItems;
using Sylevik.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Game items live in static registries; each test starts them empty, with the events as the game
/// starts them, and NewLaunch() clears them as a new launch of the game would.
/// </summary>
public abstract class GameItemTest : GameTest
{
	/// <summary>
	/// Types whose static delegate fields are restored before each test.
	/// </summary>
	static readonly Type[] withEvents = { typeof(GameItem), typeof(GameItemGroup), typeof(LoadGameItemsFromJSON), typeof(GameItemFocusManager), typeof(Purchasable) };
	/// <summary>
	/// Values of those fields when this class is first initialised. Restoring them drops any
	/// handler a test has added.
	/// </summary>
	static readonly Dictionary<FieldInfo, object> startEvents = withEvents
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
		.Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType))
		.ToDictionary(f => f, f => f.GetValue(null));

	protected GameItemTest()
	{
		ClearItems();
	}

	protected void NewLaunch()
	{
		Restart();
		ClearItems();
	}

	void ClearItems()
	{
		foreach (var e in startEvents) e.Key.SetValue(null, e.Value);
		// Also empties every group, the main count model's counts and the focused items, and drops
		// any default unlock model.
		GameItemGroup.ClearAllGroups();
		((IDictionary)typeof(BasicCountModel).GetField("counts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BasicCountModel.main)).Clear();
		((IDictionary)typeof(GameItemFocusManager).GetField("focusedItems", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		Unlockable.defaultUnlockModel = null;
		Locator.Provide(new TextAdapterFactory());
	}

	/// <summary>
	/// Registers the item by adding it to a group. maxCount defaults to 1, and a negative value
	/// means no limit, as the count test shows.
	/// </summary>
	protected static GameItem Item(string id, string group, int maxCount = 1)
	{
		var item = new GameItem { id = id, maxCount = maxCount };
		GameItemGroup.AddItemToGroup(item, group);
		return item;
	}

	/// <summary>
	/// The JSON is set while the object is inactive, so it is in place when the component
	/// activates.
	/// </summary>
	protected static LoadGameItemsFromJSON Loader(string json)
	{
		var go = new GameObject("Catalogue");
		go.SetActive(false);
		var loader = go.AddComponent<LoadGameItemsFromJSON>();
		loader.json = json;
		go.SetActive(true);
		return loader;
	}
}

public class GameItemTests : GameItemTest
{
	[Fact]
	public void JsonLoadsIntoGroupsThroughFiltersAndUpdatesOnly()
	{
		var loader = Loader("{\"weapons\":[{\"id\":\"sword\",\"title\":\"Sword\",\"amount\":5},{\"id\":\"axe\"}],"
			+ "\"hats\":[{\"id\":\"cap\"},{\"id\":\"crown\"}],\"secret\":[{\"id\":\"key\"}]}");
		// Only groups matched by a filter are loaded. The weapons filter has an empty item
		// pattern, and hats ids must match ^c, which both do. Secret and its key are left out.
		loader.filters = new[] { new GameItemFilter("weapons", ""), new GameItemFilter("hats", "^c") };
		var finished = new List<bool>();
		loader.onFinish.AddListener(finished.Add);
		var items = new List<string>();
		var groups = new List<string>();
		var loads = 0;
		LoadGameItemsFromJSON.onItemLoaded += i => items.Add(i.id);
		LoadGameItemsFromJSON.onGroupLoaded += groups.Add;
		LoadGameItemsFromJSON.onLoaded += l => loads++;

		loader.LoadItems();

		Assert.Equal(new[] { "sword", "axe" }, GameItemGroup.AllItemsInGroup("weapons").Select(i => i.id));
		Assert.Equal(new[] { "cap", "crown" }, GameItemGroup.AllItemsInGroup("hats").Select(i => i.id));
		Assert.Null(GameItem.Get("key"));
		// Per-item events fire for each loaded item, but not in an order the test relies on.
		Assert.Equal(new[] { "axe", "cap", "crown", "sword" }, items.OrderBy(i => i));
		Assert.Equal(new[] { "hats", "weapons" }, groups.OrderBy(g => g));
		Assert.Equal("Sword", GameItem.Get("sword")["title"]);
		// JSON numbers come back as double.
		Assert.Equal(5.0, GameItem.Get("sword")["amount"]);
		// The id becomes the item's id, not one of its attributes.
		Assert.False(GameItem.Get("sword").ContainsKey("id"));
		var logged = Assert.Single(Lines, l => l.StartsWith("Loaded json items: "));
		Assert.Contains("weapons(2), ", logged);
		Assert.Contains("hats(2), ", logged);

		// Update only: the known item changes, the new one is not made.
		loader.json = "{\"weapons\":[{\"id\":\"sword\",\"title\":\"Great sword\"},{\"id\":\"bow\"}]}";
		loader.LoadItems(true, true);
		Assert.Equal("Great sword", GameItem.Get("sword")["title"]);
		Assert.Null(GameItem.Get("bow"));
		// loads and finished count both calls to LoadItems.
		Assert.Equal(2, loads);
		Assert.Equal(new[] { true, true }, finished);
	}

	[Fact]
	public void BadOrMissingJsonFinishesWithFalse()
	{
		var loader = Loader("{\"weapons\": [");
		var finished = new List<bool>();
		loader.onFinish.AddListener(finished.Add);
		loader.LoadItems();
		loader.ClearJSON();
		loader.LoadItems(true);
		// Both the truncated JSON and the cleared JSON report false, and nothing is loaded.
		Assert.Equal(new[] { false, false }, finished);
		Assert.Empty(GameItemGroup.AllItemsInGroup("all"));
	}

	[Fact]
	public void GroupsFindAddAndRemoveItemsWithEvents()
	{
		var events = new List<string>();
		GameItemGroup.onItemAdded += (g, id) => events.Add("+" + g.name + ":" + id);
		GameItemGroup.onItemRemoved += (g, id) => events.Add("-" + g.name + ":" + id);
		var sword = Item("sword", "weapons");
		var changes = 0;
		sword.onChange += () => changes++;

		sword["title"] = "Sword";
		Assert.Equal(1, changes);
		Assert.Equal("Sword", GameItem.GetStringValue("sword", "title"));
		Assert.Equal("none", GameItem.GetStringValue("sword", "subtitle", "none"));
		Assert.Same(sword, GameItem.Get("sword"));
		Assert.Same(GameItemGroup.Get("weapons"), sword.Group());
		Assert.Equal(new[] { "all", "weapons" }, GameItemGroup.GroupsContainingItem("sword").OrderBy(g => g));

		GameItemGroup.Get("weapons").RemoveItem(sword);
		Assert.False(GameItemGroup.Get("weapons").Contains("sword"));
		Assert.Null(sword.Group());
		Assert.Same(sword, GameItem.Get("sword"));
		// Adding to a group also adds the item to all, right after the group itself. Removing it
		// from weapons leaves sword registered but with no group of its own.
		Assert.Equal(new[] { "+weapons:sword", "+all:sword", "-weapons:sword" }, events);
		// Get with false returns null for a missing group and leaves it missing, as Exists shows.
		Assert.Null(GameItemGroup.Get("armour", false));
		Assert.False(GameItemGroup.Exists("armour"));
	}

	[Fact]
	public void CountsStayWithinTheLimitAndReportChanges()
	{
		var gem = Item("gem", "loot", 3);
		var changes = new List<string>();
		GameItem.onCountChange += (model, id, from, to) => changes.Add(id + " " + from + ">" + to);

		Assert.True(gem.Add(2));
		// Add(5) from 2 is clamped to 3 and still returns true; Add() when full returns false.
		Assert.True(gem.Add(5));
		Assert.Equal(3, gem.Count());
		Assert.True(gem.Full());
		Assert.False(gem.Add());
		// Remove(10) empties the count to 0 and returns true; Remove() when empty returns false.
		Assert.True(gem.Remove(10));
		Assert.True(gem.Empty());
		Assert.False(gem.Remove());
		// Only real changes are reported, so the failed Add and Remove raise nothing.
		Assert.Equal(new[] { "gem 0>2", "gem 2>3", "gem 3>0" }, changes);
		Assert.Contains("Set 'gem' count: 3, model: Sylevik.GameItems.BasicCountModel", Lines);

		// A negative limit is none; a JSON item's own maxCount is its limit.
		var sand = Item("sand", "loot", -1);
		Assert.True(sand.Add(1000));
		Assert.False(sand.Full());
		Loader("{\"loot\":[{\"id\":\"coin\",\"maxCount\":2}]}").LoadItems();
		Assert.True(GameItem.Get("coin").Add(5));
		Assert.Equal(2, GameItem.Get("coin").Count());
	}

	[Fact]
	public void RequiredItemsMustBeHeld()
	{
		var key = Item("key", "loot", 5);
		var door = Item("door", "loot");
		door.requiredItems = new[] { new GameItem.IDCount { id = "key", count = 2 } };
		key.Add();
		Assert.False(door.HasRequiredItems());
		key.Add();
		Assert.True(door.HasRequiredItems());
		Assert.True(GameItem.IsItemCountEqual("key", 2));

		door.requiredItems = new[] { door.requiredItems[0], new GameItem.IDCount { id = "ghost", count = 0 } };
		// ghost is not registered, so even a requirement of 0 fails.
		Assert.False(door.HasRequiredItems());
	}

	[Fact]
	public void FocusIsRememberedPerSlotAfterARestart()
	{
		const string json = "{\"hats\":[{\"id\":\"cap\"},{\"id\":\"crown\"}],\"pets\":[{\"id\":\"cat\"}]}";
		Loader(json).LoadItems();
		var changes = new List<string>();
		var sets = 0;
		GameItemFocusManager.onFocusChange += (item, slot) => changes.Add(slot + ":" + item.id);
		GameItemFocusManager.onFocusSet += (item, slot) => sets++;

		GameItemFocusManager.SetFocus(GameItem.Get("crown"), "hats");
		// Setting the same focus again raises onFocusSet but not onFocusChange, giving 3 sets and
		// 2 changes.
		GameItemFocusManager.SetFocus(GameItem.Get("crown"), "hats");
		GameItemFocusManager.SetFocus(GameItem.Get("cap"), "hats");
		Assert.Same(GameItem.Get("cap"), GameItemFocusManager.GetFocus("hats"));
		Assert.Equal(new[] { "hats:crown", "hats:cap" }, changes);
		Assert.Equal(3, sets);
		// Unity writes the prefs when the game quits.
		PlayerPrefs.Save();

		NewLaunch();
		Loader(json).LoadItems();
		Assert.Same(GameItem.Get("cap"), GameItemFocusManager.GetFocus("hats"));
		Assert.Null(GameItemFocusManager.GetFocus("pets"));
		// A slot with no saved focus returns the item named as the default, cat.
		Assert.Same(GameItem.Get("cat"), GameItemFocusManager.GetFocus("pets", "cat"));
	}
}
