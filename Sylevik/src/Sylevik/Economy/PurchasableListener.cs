/*
 * Base for components that refresh themselves when their item changes or is bought. Enabling
 * subscribes and refreshes at once, and disabling unsubscribes. Because onPurchase is static,
 * OnPurchase ignores purchases of other items.
 */
#region using

using Sylevik.Essentials;
using UnityEngine;
using UnityEngine.UI;

using GameItem = Sylevik.GameItems.GameItem;

#endregion

namespace Sylevik.Economy
{
	public abstract class PurchasableListener : PurchasableBehaviour
	{
		protected virtual void OnEnable()
		{
			reference.onChange += OnChange;
			Purchasable.onPurchase += OnPurchase;

			OnChange ();
		}

		protected virtual void OnDisable()
		{
			reference.onChange -= OnChange;
			Purchasable.onPurchase -= OnPurchase;
		}

		public virtual void OnChange()
		{
		}

		protected virtual void OnPurchase(Purchasable p, int count)
		{
			if (p.gameItem == gameItem)
			{
				OnChange ();
			}
		}
	}
}
