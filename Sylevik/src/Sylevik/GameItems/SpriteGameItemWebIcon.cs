/*
 * Shows a game item's icon on the attached SpriteRenderer. OnChange reads the item's "icon" string
 * and asks the shared LocalFileCache to load it. The callback then either builds a sprite and
 * raises onLoad, or raises onError and logs. A new icon key unloads the one asked for before, and
 * OnDestroy unloads the last one.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Sylevik.GameItems
{
    public class SpriteGameItemWebIcon : GameItemListener
    {
        /*
         * Sprite renderer & texture property that will be modified.
         */

        protected SpriteRenderer spriteRenderer;

        private string loadedIcon;

        public string textureProperty = "_MainTex";

        /*
         * Invoked when the image has been loaded.
         */

        public event WebIconEvent onLoad = () => { };

        /*
         * Invoked on error loading.
         */

        public event WebIconEvent onError = () => { };

        /*
         * Basic event
         */

        public delegate void WebIconEvent();


        void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        [ContextMenu("Update Display")]
        /*
         * Update the image from the item
         */

        public override void OnChange()
        {
            // The as cast gives null for a non-string value, which the next check treats like a
            // missing icon.
            string icon = item != null ? item["icon"] as string : null;

            if (item != null && !string.IsNullOrEmpty(icon))
            {
                if (loadedIcon != null && loadedIcon != icon)
                {
                    LocalFileCache.instance.UnloadImage(loadedIcon);
                }
                loadedIcon = icon;

                LocalFileCache.instance.LoadImageFromURL(icon, delegate (Texture2D tex)
                {
                    if (tex != null)
                    {
                        // The whole image, with a bottom-left pivot at 100 pixels per unit: a
                        // 500x500 image is 5 by 5 world units.
                        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0), 100);

                        spriteRenderer.sprite = sprite;
                        
                        onLoad();
                    }
                    else
                    {
                        onError();
                        Debug.LogError("Failed loading image from " + icon);
                    }
                });
            }
        }

        void OnDestroy()
        {
            if (loadedIcon != null)
            {
                LocalFileCache.instance.UnloadImage(loadedIcon);
            }
        }
    }
}
