/*
 * Base for typed views over a GameItem, which must be non-null when wrapped.
 */
using UnityEngine;

namespace Sylevik.GameItems {
	public class GameItemWrapperBase {

		protected GameItem _gameItem;

		public GameItemWrapperBase(GameItem item) {
			if (item == null)
				throw new System.Exception("Cannot wrap null GameItem");
			_gameItem = item;
		}

		/// <summary>
		/// Builds T through reflection with the found item as the only constructor argument, so T
		/// needs a public constructor taking a GameItem; an unknown id gives null.
		/// </summary>
		protected static T Get<T>(string id) where T : GameItemWrapperBase {
			GameItem item = GameItem.Get(id);
			if(item != null)
				return (T)System.Activator.CreateInstance(typeof(T), item);
			return null;
		}

		public GameItem gameItem {
			get { return _gameItem; }
		}

		public string id {
			get { return gameItem != null ? gameItem.id : null; }
		}
	}
}
