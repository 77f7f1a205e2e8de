/*
 * Holds the current theme and announces changes and confirmations through static events. It
 * registers itself with the locator in Awake and clears that registration on destroy. Start
 * applies defaultTheme when one is set.
 */
using UnityEngine;

namespace HideSeek
{
    public class ThemeController : MonoBehaviour
    {
        public static event System.Action<string> onThemeChanged = (a) => {};
		public static event System.Action<string> onThemeChosen = (a) => {};

		public string theme { get; set; }

		public string defaultTheme;

		void Start()
		{
			if (!string.IsNullOrEmpty(defaultTheme)) 
			{
				SetTheme(defaultTheme);
			}
		}

        void Awake()
        {
            Sylevik.Core.Locator.Provide(this);
        }

        void OnDestroy()
        {
            Sylevik.Core.Locator.Provide<ThemeController>(null);
        }

        public void SetTheme(string theme)
        {
            this.theme = theme;

            onThemeChanged(this.theme);
        }

        /// <summary>
        /// Announces the current theme, which is null if no theme was ever set.
        /// </summary>
        public void ConfirmTheme()
        {
            onThemeChosen(theme);
        }
    }
}
