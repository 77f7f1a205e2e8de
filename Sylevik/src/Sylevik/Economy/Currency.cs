/*
 * The game's own currencies. A currency is a game item whose count is the player's balance, so a
 * price names the currency's item id and an amount of it.
 */
#region using

using GameItem = Sylevik.GameItems.GameItem;

#endregion

namespace Sylevik.Economy
{
	public static class Currency
	{
		public class Amount
		{
			public double amount;
			public string currency;

			public Amount(double amount, string currency)
			{
				this.amount = amount;
				this.currency = currency;
			}

			/// <summary>
			/// True when the balance covers amount times count; a price of zero or less needs no
			/// balance, and an unknown currency has none.
			/// </summary>
			public bool CanBuy(int count)
			{
				var total = amount * count;
				if (total <= 0)
				{
					return true;
				}

				var item = string.IsNullOrEmpty(currency) ? null : GameItem.Get(currency);

				return item != null && item.Count() >= total;
			}
		}
	}
}
