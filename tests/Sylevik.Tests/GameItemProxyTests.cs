/*
 * Checks the item proxy layer. GameItemProxy resolves an item by id from the static registries and
 * passes its changes on. Builders create or fill proxies for the filtered members of a group,
 * placed along a curve. Listener components show an item's count, attributes, icon or web image.
 * Items come from GameItemTest helpers, which start each test with empty registries, and
 * NewLaunch() stands for restarting the game.
 */
using System;
using System.IO;
using System.Linq;
using Sylevik.Curves;
using Sylevik.GameItems;
using Sylevik.Instantiators;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameItemProxyTests : GameItemTest
{
	/// <summary>
	/// The id is set while the object is inactive, so the proxy has it when it first activates.
	/// </summary>
	static GameItemProxy Proxy(string id)
	{
		var go = new GameObject("Proxy " + id);
		go.SetActive(false);
		var proxy = go.AddComponent<GameItemProxy>();
		proxy.id = id;
		go.SetActive(true);
		return proxy;
	}

	/// <summary>
	/// Returns the listener still inactive, with a Text, a MeshRenderer and a SpriteRenderer to
	/// write into; callers set its type or handlers and then activate it. It reads from the proxy
	/// or, when the proxy is null, from the item id.
	/// </summary>
	static T Shown<T>(GameItemProxy proxy, string itemId = null) where T : GameItemListener
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.AddComponent<Text>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<SpriteRenderer>();
		var shown = go.AddComponent<T>();
		shown.reference.proxy = proxy;
		shown.reference.id = itemId;
		return shown;
	}

	[Fact]
	public void ProxyFollowsItsItemCountsAndRequirements()
	{
		var door = Item("door", "loot");
		var key = Item("key", "loot", 3);
		door.requiredItems = new[] { new GameItem.IDCount { id = "key", count = 1 } };
		var proxy = Proxy("door");
		var late = Proxy("gate");
		int changes = 0, lateChanges = 0;
		proxy.onChange += () => changes++;
		late.onChange += () => lateChanges++;

		Assert.Same(door, proxy.item);
		door["title"] = "Door";
		door.Add();
		key.Add();
		Item("coin", "loot").Add();
		// Three changes: the title and the Adds on door and on its required key. Coin is
		// unrelated.
		Assert.Equal(3, changes);

		// A proxy whose id is not registered yet has no item. When the item is added, it picks it
		// up with one change.
		Assert.Null(late.item);
		var gate = Item("gate", "loot");
		Assert.Same(gate, late.item);
		Assert.Equal(1, lateChanges);

		proxy.gameObject.SetActive(false);
		door["title"] = "Old door";
		door.Remove();
		// While inactive, the proxy is not told of its item's changes.
		Assert.Equal(3, changes);
	}

	[Fact]
	public void BuildersMakeOneProxyPerFilteredItemAlongTheCurve()
	{
		Item("cap", "hats");
		Item("sword", "weapons");
		Item("crown", "hats");
		var prefab = StandIn.CreatePrefab("Slot").AddComponent<GameItemProxy>();
		var curve = new GameObject("Curve").AddComponent<CurveObject>();
		curve.curve.type = Curve.Type.Linear;
		curve.curve.pts = new[] { Vector3.zero, new Vector3(4, 0, 0) };
		var shelf = new GameObject("Shelf");
		shelf.SetActive(false);
		var instantiator = shelf.AddComponent<CurveInstantiator>();
		instantiator.curveObject = curve;
		var builder = shelf.AddComponent<GameItemGroupProxyBuilder>();
		builder.prefab = prefab;
		builder.instantiator = instantiator;
		builder.groupName = "all";
		builder.filter.groupPattern = "hats";
		shelf.SetActive(true);
		// The shelf is moved after activation but before building, so the copies take its y of 1.
		shelf.transform.position = new Vector3(0, 1, 0);

		builder.BuildProxies();

		var slots = shelf.GetComponentsInChildren<GameItemProxy>();
		// Each name is a two-digit index followed by the id. Sword is filtered out.
		Assert.Equal(new[] { "00_cap", "01_crown" }, slots.Select(s => s.name));
		Assert.Equal(new[] { "cap", "crown" }, slots.Select(s => s.item.id));
		Assert.Equal(new Vector3(0, 1, 0), slots[0].transform.position);
		// Two items on a line of length 4 land at 0 and 2.
		Assert.Equal(new Vector3(2, 1, 0), slots[1].transform.position);

		// Without a prefab the builder fills the proxies it has; a plain instantiator is not needed.
		var reuse = new GameObject("Reuse").AddComponent<GameItemProxyBuilder>();
		reuse.proxies = new[] { Proxy(null), Proxy(null) };
		reuse.filter.groupPattern = "hats";
		var filled = reuse.BuildProxies(GameItemGroup.AllItemsInGroup("all"));
		Assert.Equal(new[] { "cap", "crown" }, filled.Select(p => p.item.id));
		// The builder is handed the group's items and fills its own two proxies, with no
		// length-mismatch warning logged.
		Assert.DoesNotContain(Lines, l => l.Contains("not the same length"));
	}

	[Fact]
	public void CurveInstantiatorWithoutCurveMakesPlainCopiesUnderItself()
	{
		var prefab = StandIn.CreatePrefab("Coin");
		prefab.transform.localPosition = new Vector3(1, 0, 0);
		var pile = new GameObject("Pile").AddComponent<CurveInstantiator>();
		pile.transform.position = new Vector3(0, 5, 0);
		var copies = pile.Instantiate(new[] { prefab, prefab });
		Assert.Equal(new[] { "Coin(Clone)", "Coin(Clone)" }, copies.Select(c => c.name));
		Assert.All(copies, c => Assert.Same(pile.transform, c.transform.parent));
		// The prefab's local (1,0,0) is kept under the pile at (0,5,0).
		Assert.Equal(new Vector3(1, 5, 0), copies[1].transform.position);
	}

	[Fact]
	public void TextShowsTheChosenAttributeAndFollowsChanges()
	{
		var cap = Item("cap", "hats", 10);
		cap["title"] = "Cap";
		var proxy = Proxy("cap");
		var count = Shown<GameItemText>(proxy);
		count.type = GameItemText.DataType.CountOutOfMax;
		count.gameObject.SetActive(true);
		// No proxy: the reference holds the id crown, which is not registered yet.
		var title = Shown<GameItemText>(null, "crown");
		title.type = GameItemText.DataType.Title;
		title.gameObject.SetActive(true);
		var custom = Shown<GameItemText>(proxy);
		custom.type = GameItemText.DataType.Custom;
		custom.customAttr = "colour";
		custom.gameObject.SetActive(true);

		Assert.Equal("0/10", count.GetComponent<Text>().text);
		// The title is empty while crown is missing.
		Assert.Equal("", title.GetComponent<Text>().text);
		cap.Add(3);
		cap["colour"] = "red";
		Assert.Equal("3/10", count.GetComponent<Text>().text);
		Assert.Equal("red", custom.GetComponent<Text>().text);

		var crown = new GameItem { id = "crown" };
		crown["title"] = "Crown";
		GameItemGroup.AddItemToGroup(crown, "hats");
		// Adding crown to a group later fills in the title without reactivating the listener.
		Assert.Equal("Crown", title.GetComponent<Text>().text);
	}

	[Fact]
	public void IconShowsTheNamedSprite()
	{
		var sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
		// Icons load as resources named by the icon attribute plus _icon.
		StandIn.RegisterResource("cap_icon", sprite);
		var cap = Item("cap", "hats");
		cap["icon"] = "cap";
		var icon = Shown<GameItemIcon>(Proxy("cap"));
		icon.gameObject.SetActive(true);
		Assert.Same(sprite, icon.GetComponent<SpriteRenderer>().sprite);

		cap["icon"] = "lost";
		// An unknown name clears the sprite and logs a warning.
		Assert.Null(icon.GetComponent<SpriteRenderer>().sprite);
		Assert.Contains("Warning: Sprite not found: lost_icon", Lines);
	}

	// A 4x3 PNG.
	static readonly byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAADCAIAAAA7ljmRAAAAEElEQVR4nGP4z8AARww4OQD1MQv1NXv7ggAAAABJRU5ErkJggg==");

	[Fact]
	public void WebIconsShowTheImageFromTheItemsUrl()
	{
		var file = Path.Combine(dataPath, "served", "cap.png");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, png);
		var url = new Uri(file).AbsoluteUri;
		Item("cap", "hats")["icon"] = url;
		Item("ghost", "hats")["icon"] = new Uri(Path.Combine(dataPath, "served", "ghost.png")).AbsoluteUri;
		new GameObject("Cache").AddComponent<LocalFileCache>();

		var icon = Shown<GameItemWebIcon>(Proxy("cap"));
		var sprite = Shown<SpriteGameItemWebIcon>(Proxy("cap"));
		var broken = Shown<GameItemWebIcon>(Proxy("ghost"));
		int loads = 0, errors = 0;
		icon.onLoad += () => loads++;
		sprite.onLoad += () => loads++;
		// ghost.png is never written, so this icon fails.
		broken.onError += () => errors++;
		icon.gameObject.SetActive(true);
		sprite.gameObject.SetActive(true);
		broken.gameObject.SetActive(true);
		StandIn.Frame();

		var tex = (Texture2D)icon.GetComponent<MeshRenderer>().material.GetTexture("_MainTex");
		Assert.Equal(4, tex.width);
		Assert.Equal(3, tex.height);
		Assert.Equal(TextureWrapMode.Clamp, tex.wrapMode);
		Assert.Same(tex, sprite.GetComponent<SpriteRenderer>().sprite.texture);
		Assert.Equal(new Rect(0, 0, 4, 3), sprite.GetComponent<SpriteRenderer>().sprite.rect);
		Assert.Equal(2, loads);
		Assert.Equal(1, errors);
		Assert.Null(broken.GetComponent<MeshRenderer>().material.GetTexture("_MainTex"));
		Assert.Contains("Error: Failed loading image from " + GameItem.Get("ghost")["icon"], Lines);

		// The image was fetched once and kept: a later launch no longer needs the source.
		File.Delete(file);
		// The source file is gone and the registries are cleared, so only the cache can supply the
		// image.
		NewLaunch();
		Item("cap", "hats")["icon"] = url;
		new GameObject("Cache").AddComponent<LocalFileCache>();
		icon = Shown<GameItemWebIcon>(Proxy("cap"));
		icon.gameObject.SetActive(true);
		StandIn.Frame();
		Assert.Equal(4, icon.GetComponent<MeshRenderer>().material.GetTexture("_MainTex").width);
	}
}
