/*
 * Tests Purchasable on items loaded from a JSON shop through GameItemTest's Loader. Purchases take
 * the price from a currency item and add to the bought item's count. Each attempt raises
 * onPurchaseEvent with its result, and only successes raise onPurchase. GetStatus checks lock,
 * then room, then requirements, then funds, with an item's own unlock model taking precedence over
 * Unlockable.defaultUnlockModel. PurchasableText shows price data and follows later changes to it.
 */
using System.Collections.Generic;
using Sylevik.Economy;
using Sylevik.GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PurchasableTests : GameItemTest
{
	/// <summary>
	/// Treats every id as unlocked except the single one in locked.
	/// </summary>
	class LockedIds : Unlockable.IUnlockModel
	{
		public string locked;
		public bool IsUnlocked(string id) { return id != locked; }
	}

	/// <summary>
	/// coins has maxCount −1. cap costs 30 coins with a maxCount of 2, and crown costs 500 coins.
	/// </summary>
	const string Shop = "{\"currencies\":[{\"id\":\"coins\",\"maxCount\":-1}],"
		+ "\"hats\":[{\"id\":\"cap\",\"currency\":\"coins\",\"amount\":30,\"maxCount\":2},{\"id\":\"crown\",\"currency\":\"coins\",\"amount\":500}]}";

	[Fact]
	public void BuyingTakesThePriceInTheGamesCurrency()
	{
		Loader(Shop).LoadItems();
		var coins = GameItem.Get("coins");
		coins.Add(50);
		var events = new List<string>();
		var bought = new List<string>();
		Purchasable.onPurchaseEvent += (p, n, result) => events.Add(p.id + " " + n + " " + result);
		Purchasable.onPurchase += (p, n) => bought.Add(p.id + " " + n);
		var cap = Purchasable.Get("cap");

		Assert.Equal(Purchasable.Status.CanPurchase, cap.GetStatus());
		// 50 − 30 leaves 20, too few for a second cap, so the next purchase fails and logs its
		// reason.
		cap.Purchase();
		Assert.Equal(20, coins.Count());
		Assert.Equal(1, cap.gameItem.Count());

		Assert.Equal(Purchasable.Status.InsufficientFunds, cap.GetStatus());
		cap.Purchase();
		Assert.Equal(20, coins.Count());
		Assert.Equal(1, cap.gameItem.Count());
		Assert.Contains("Cannot purchase 1x cap: InsufficientFunds", Lines);

		// Passing true as the second argument grants the cap without charging: the count rises to
		// 2 and the coins stay at 20.
		cap.Purchase(1, true);
		Assert.Equal(20, coins.Count());
		Assert.Equal(2, cap.gameItem.Count());
		Assert.Equal(new[] { "cap 1 Success", "cap 1 InsufficientFunds", "cap 1 Success" }, events);
		Assert.Equal(new[] { "cap 1", "cap 1" }, bought);
	}

	[Fact]
	public void StatusChecksLockThenRoomThenRequirementsThenFunds()
	{
		Loader(Shop).LoadItems();
		GameItem.Get("coins").Add(1000);
		var crown = Purchasable.Get("crown");
		var cap = Purchasable.Get("cap");
		// The crown now requires one cap, which is missing at first.
		crown.gameItem.requiredItems = new[] { new GameItem.IDCount { id = "cap", count = 1 } };
		var events = new List<Purchasable.PurchaseResult>();
		Purchasable.onPurchaseEvent += (p, n, result) => events.Add(result);

		Assert.Equal(Purchasable.Status.MissingRequirements, crown.GetStatus());
		// MatchFlags is true here because the crown's status is among the flags given.
		Assert.True(crown.MatchFlags(Purchasable.Status.MissingRequirements | Purchasable.Status.Locked));
		// Asking about 3 caps exceeds the maxCount of 2. After buying 2 caps for 60 coins, the cap
		// is full and the crown's requirement is met.
		Assert.Equal(Purchasable.Status.Full, cap.GetStatus(3));
		cap.Purchase(2);
		Assert.Equal(Purchasable.Status.Full, cap.GetStatus());
		Assert.Equal(Purchasable.Status.CanPurchase, crown.GetStatus());

		// A lock comes first, even for a full item; an item's own model wins over the default.
		Unlockable.defaultUnlockModel = new LockedIds { locked = "cap" };
		Assert.Equal(Purchasable.Status.Locked, cap.GetStatus());
		// The crown's own model locks it, so this purchase fails. Clearing the model falls back to
		// the default, which locks only the cap, so the next purchase succeeds, leaving 1000 − 60
		// − 500 = 440 coins.
		crown.unlockModel = new LockedIds { locked = "crown" };
		crown.Purchase();
		Assert.Equal(0, crown.gameItem.Count());
		crown.unlockModel = null;
		crown.Purchase();
		Assert.Equal(1, crown.gameItem.Count());
		Assert.Equal(1000 - 60 - 500, GameItem.Get("coins").Count());
		Assert.Equal(new[] { Purchasable.PurchaseResult.Success, Purchasable.PurchaseResult.Fail, Purchasable.PurchaseResult.Success }, events);
	}

	[Fact]
	public void PriceTextShowsAmountOrCurrencyAndFollowsChanges()
	{
		Loader(Shop).LoadItems();
		var proxyObject = new GameObject("Cap");
		proxyObject.SetActive(false);
		var proxy = proxyObject.AddComponent<GameItemProxy>();
		proxy.id = "cap";
		proxyObject.SetActive(true);
		// Count 2 shows twice the price: 2 × 30 = 60. Changing the item's amount to 12.5 updates
		// the text to 25 without another call.
		var amount = PriceText(proxy, PurchasableText.DataType.PriceAmount, 2);
		var currency = PriceText(proxy, PurchasableText.DataType.PriceCurrency, 1);

		Assert.Equal("60", amount.text);
		Assert.Equal("coins", currency.text);
		proxy.item["amount"] = 12.5;
		Assert.Equal("25", amount.text);
	}

	/// <summary>
	/// Built inactive so reference, type and count are set before the component starts.
	/// </summary>
	static Text PriceText(GameItemProxy proxy, PurchasableText.DataType type, int count)
	{
		var go = new GameObject("Price");
		go.SetActive(false);
		var text = go.AddComponent<Text>();
		var price = go.AddComponent<PurchasableText>();
		price.reference = proxy;
		price.type = type;
		price.count = count;
		go.SetActive(true);
		return text;
	}
}
