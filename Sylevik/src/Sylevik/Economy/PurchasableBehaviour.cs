/*
 * Gives a component the Purchasable for the game item its proxy points at, building a new wrapper
 * only when the proxy's item changes and returning null while there is none.
 */
#region using

using UnityEngine;
using Sylevik.GameItems;

#endregion

namespace Sylevik.Economy
{
	public abstract class PurchasableBehaviour : MonoBehaviour
	{
		public GameItemProxy reference;

		Purchasable _item;
		GameItem _lastItem;

		public GameItem gameItem
		{
			get
			{
				return reference.item;
			}
		}

		public Purchasable item
		{
			get
			{
				if (gameItem != _lastItem)
				{
					_lastItem = gameItem;

					if (_lastItem != null)
					{
						_item = new Purchasable(gameItem);
					}
					else
					{
						_item = null;
					}
				}

				return _item;
			}
		}
	}
}
