/*
 * Sets a SpriteReferenceObject's sprite, adding the component if missing, from the item's "icon"
 * attribute.
 */
using UnityEngine;
using Sylevik.Core.Extensions;

namespace Sylevik.GameItems {
	public class GameItemIcon : GameItemListener {
		public string spriteName = "{0}_icon";

		public override void OnChange() {
			SpriteReferenceObject sro = this.GetOrAddComponent<SpriteReferenceObject>();
			if (item != null) {
				// Example: an icon value of "sword" with the default format gives "sword_icon".
				string n = string.Format(spriteName, item["icon"]);
				sro.SetSprite(n);
			}
		}
	}
}
