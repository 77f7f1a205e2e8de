/*
 * Base component exposing the item that its serialized reference resolves to.
 */
using UnityEngine;

namespace Sylevik.GameItems {
	public abstract class GameItemBehaviour : MonoBehaviour {
		public GameItemReference reference;

		public GameItem item {
			get { return reference.item; }
		}
	}
}
