using UnityEngine;
using UnityEngine.UI;

namespace Sylevik.GameItems {
	/// <summary>
	/// Shows a sprite chosen by name, loaded from Resources, on this object's SpriteRenderer or UI
	/// Image.
	/// </summary>
	public class SpriteReferenceObject : MonoBehaviour {

		/// <summary>
		/// An unknown name logs a warning and clears the sprite, so no stale icon stays.
		/// </summary>
		public void SetSprite(string spriteName) {
			Sprite sprite = Resources.Load<Sprite>(spriteName);
			if (sprite == null)
				Debug.LogWarning("Sprite not found: " + spriteName, this);

			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
			if (spriteRenderer != null)
				spriteRenderer.sprite = sprite;

			Image image = GetComponent<Image>();
			if (image != null)
				image.sprite = sprite;
		}
	}
}
