/*
 * Writes either the price's currency name or its amount times count into a text element whenever
 * the item changes or is bought.
 */
#region using

using Sylevik.Economy;
using Sylevik.UI;
using UnityEngine;

#endregion

namespace Sylevik.Economy
{
	public class PurchasableText : PurchasableListener
	{
		public enum DataType
		{
			PriceCurrency,
			PriceAmount
		}

		public DataType type;

		public int count = 1;

		protected UI.IText text;

		protected override void OnEnable()
		{
			// The adapter must be set before base.OnEnable, which calls OnChange and writes to it.
			text = Core.Locator.Get<UI.TextAdapterFactory>().GetAdapter(this);

			base.OnEnable();
		}

		public override void OnChange()
		{
			if (item == null)
			{
				return;
			}

			switch (type)
			{
			default:
			case DataType.PriceCurrency:
				{
					text.text = item.price.currency;

					break;
				}
			case DataType.PriceAmount:
				{
					// For an amount of 2.5 and a count of 4, the text shows 10, formatted by the
					// adapter.
					text.text = text.FormatNumber (item.price.amount * count);

					break;
				}
			}
		}
	}
}
