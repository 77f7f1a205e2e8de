/*
 * Shows an image downloaded from the URL in the item's "icon" attribute as a texture on this
 * object's renderer material, loading through LocalFileCache. It starts with the texture cleared,
 * raises onLoad or onError when each request finishes, and releases the previous URL's image when
 * the icon changes.
 */
using UnityEngine;

namespace Sylevik.GameItems {

	public class GameItemWebIcon : GameItemListener {
		public delegate void WebIconEvent();

		public event WebIconEvent onLoad = delegate { };
		public event WebIconEvent onError = delegate { };

		public string textureProperty = "_MainTex";

		protected Renderer renderer;

		// The icon URL last asked of the cache, unloaded when another replaces it or at destroy.
		private string loadedIcon;

		private void Awake() {
			renderer = GetComponent<Renderer>();
			renderer.material.SetTexture(textureProperty, null);
		}

		[ContextMenu("Update Display")]
		public override void OnChange() {
			string icon = item != null ? item["icon"] as string : null;
			if (item != null && !string.IsNullOrEmpty(icon)) {
				// With no cache present nothing is loaded and loadedIcon is left as it was.
				if(LocalFileCache.instance == null) {
					return;
				}
				if(loadedIcon != null && loadedIcon != icon) {
					LocalFileCache.instance.UnloadImage(loadedIcon);
				}
				loadedIcon = icon;
				// A null texture from the cache counts as a failure; on success clamping stops the
				// image from repeating at its edges.
				LocalFileCache.instance.LoadImageFromURL(icon, (tex) => {
					if (tex != null) {
						tex.wrapMode = TextureWrapMode.Clamp;
						renderer.material.SetTexture(textureProperty, tex);
						onLoad();
					} else {
						onError();
						Debug.LogError("Failed loading image from " + icon);
					}
				});
			}
		}

		private void OnDestroy() {
			// Releases the cached image loaded for the last icon URL.
			if(loadedIcon != null && LocalFileCache.instance != null) {
				LocalFileCache.instance.UnloadImage(loadedIcon);
			}
		}
	}
}
