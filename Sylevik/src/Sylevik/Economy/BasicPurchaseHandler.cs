/*
 * The default purchase handler: pays in the game's own currency by taking the price from the
 * balance, the count of the currency's game item. No store is involved.
 */
#region using

using GameItem = Sylevik.GameItems.GameItem;

#endregion

namespace Sylevik.Economy
{
	public class BasicPurchaseHandler : Purchasable.IPurchaseHandler
	{
		public static readonly BasicPurchaseHandler main = new BasicPurchaseHandler();

		/// <summary>
		/// A free purchase or a price of zero costs nothing; otherwise the whole price of count
		/// items is taken at once, or nothing when the balance is short.
		/// </summary>
		public void Purchase(Purchasable p, int count, Purchasable.HandleResult callback, bool free)
		{
			var price = p.price;
			var total = price.amount * count;

			if (!free && total > 0)
			{
				if (!price.CanBuy(count))
				{
					callback(Purchasable.PurchaseResult.InsufficientFunds);

					return;
				}

				GameItem.Get(price.currency).Remove((int)System.Math.Ceiling(total));
			}

			callback(Purchasable.PurchaseResult.Success);
		}
	}
}
