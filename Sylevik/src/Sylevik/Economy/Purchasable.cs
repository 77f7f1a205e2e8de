/*
 * Wraps a game item as something that can be bought. GetStatus checks lock, capacity, requirements
 * and funds, and Purchase runs that check before handing an allowed purchase to a purchase
 * handler. The short overloads fill in the item's current count, max-count and unlock models,
 * while the long overloads take them explicitly. Results go out through two static events shared
 * by every item: onPurchaseEvent reports every attempt, and onPurchase reports only a completed
 * one, raised after the count has been added.
 */
#region using

using UnityEngine;

using GameItem = Sylevik.GameItems.GameItem;
using Unlockable = Sylevik.GameItems.Unlockable;
using System;

#endregion

namespace Sylevik.Economy
{
	public class Purchasable : GameItems.Unlockable
	{
		/// <summary>
		/// Values are distinct bits so MatchFlags can test a status against several at once, but
		/// GetStatus always returns exactly one of them.
		/// </summary>
		public enum Status
		{
			CanPurchase			= 1 << 0,
			InsufficientFunds	= 1 << 1,
			Full				= 1 << 2,
			Locked				= 1 << 3,
			MissingRequirements	= 1 << 4
		}

		public enum PurchaseResult
		{
			Success, 
			Fail,
			InsufficientFunds
		}

		public delegate void OnPurchaseEvent(Purchasable item, int count, PurchaseResult result);
		public delegate void OnPurchase(Purchasable item, int count);
		public delegate void HandleResult(PurchaseResult result);

		public interface IPurchaseHandler
		{
			void Purchase(Purchasable p, int count, HandleResult callback, bool free);
		}

		public IPurchaseHandler purchaseHandler = null;

		/// <summary>
		/// Both events start with an empty handler, so Invoke is called without a null check.
		/// </summary>
		public static event OnPurchaseEvent onPurchaseEvent = delegate { };
		public static event OnPurchase onPurchase = delegate { };

		public Purchasable(GameItem item) : base (item)
		{
		}

		public static Purchasable Get(GameItem item)
		{
			return Get(item.id);
		}

		public static Purchasable Get(string id)
		{
			return GameItems.GameItemWrapperBase.Get<Purchasable> (id);
		}

		public IPurchaseHandler currentPurchaseHandler
		{
			get
			{
				// An item without its own handler uses BasicPurchaseHandler.main.
				return purchaseHandler ?? BasicPurchaseHandler.main;
			}
		}

		public Currency.Amount price
		{
			get
			{
                // If either the "currency" or the "amount" key is missing, the price is zero with
                // no currency name.
                return !gameItem.ContainsKey("currency") || !gameItem.ContainsKey("amount")
                    ? new Currency.Amount(0, string.Empty)
                    : new Currency.Amount((double) gameItem["amount"], gameItem["currency"] as string);
			}
		}

		public Status GetStatus(int count = 1, bool free = false)
		{
			return GetStatus (count, free, gameItem.currentCountModel, gameItem.currentMaxCountModel, currentUnlockModel);
		}

		public Status GetStatus(int count, bool free, GameItem.ICountModel countModel, GameItem.IMaxCountModel maxCountModel, Unlockable.IUnlockModel unlockModel)
		{
			// Checks run in a fixed order and the first failure wins, so a locked item reports
			// Locked even if it is also full or unaffordable.
			if (!Unlocked (unlockModel))
			{
				return Status.Locked;
			}

			var maxCount = gameItem.MaxCount (maxCountModel);
			// A negative max count means no cap; with a max of 5 and 4 owned, buying 2 gives 6 >
			// 5, so the result is Full.
			if (maxCount >= 0 && gameItem.Count (countModel) + count > maxCount)
			{
				return Status.Full;
			}

			if (!gameItem.HasRequiredItems (countModel))
			{
				return Status.MissingRequirements;
			}

			// A free purchase skips the funds check entirely; otherwise funds are checked for the
			// whole count at once.
			if (!free && !price.CanBuy (count))
			{
				return Status.InsufficientFunds;
			}

			return Status.CanPurchase;
		}

		public void Purchase(int count = 1, bool free = false)
		{
			Purchase (count, free, gameItem.currentCountModel, gameItem.currentMaxCountModel, currentUnlockModel, currentPurchaseHandler);
		}

		public void Purchase(int count, bool free, GameItem.ICountModel countModel, GameItem.IMaxCountModel maxCountModel, Unlockable.IUnlockModel unlockModel, IPurchaseHandler handler)
		{
			var status = GetStatus (count, free, countModel, maxCountModel, unlockModel);
			if (status != Status.CanPurchase)
			{
				Debug.Log (string.Format ("Cannot purchase {0}x {1}: {2}", count, id, status));
				
				// Every refusal except missing funds is reported as a plain Fail.
				var result = PurchaseResult.Fail;
				if (status == Status.InsufficientFunds)
				{
					result = PurchaseResult.InsufficientFunds;
				}

				onPurchaseEvent.Invoke (this, count, result);
			}
			else
			{
				Debug.Log (string.Format ("Purchasing {0}x {1}", count, id));

				// The handler decides the outcome: the count is added and onPurchase raised only
				// when it reports Success, while onPurchaseEvent is raised for any result.
				handler.Purchase (this, count, result =>
				{
					if (result == Purchasable.PurchaseResult.Success)
					{
						gameItem.Add (count, countModel, maxCountModel);

						onPurchase.Invoke (this, count);
					}

					onPurchaseEvent.Invoke (this, count, result);
				}, free);
			}
		}

		public bool MatchFlags(Status flags)
		{
			return MatchFlags (flags, gameItem.currentCountModel, gameItem.currentMaxCountModel, currentUnlockModel);
		}

		public bool MatchFlags(Status flags, GameItem.ICountModel countModel, GameItem.IMaxCountModel maxCountModel, Unlockable.IUnlockModel unlockModel)
		{
			// Tests a single-unit, non-free purchase; for example, flags of Locked | Full give
			// true when the item is locked or full, and false when it can be bought.
			var status = GetStatus (1, false, countModel, maxCountModel, unlockModel);

			return (status & flags) != 0;
		}
	}
}
