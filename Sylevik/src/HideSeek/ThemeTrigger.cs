/*
 * Relays theme change and choice events to inspector UnityEvents while enabled.
 */
using UnityEngine;
using Sylevik.Core.Events;

namespace HideSeek
{
    public class ThemeTrigger : MonoBehaviour
    {
        public bool changeOnEnable;
		public StringEvent onThemeChanged;
		public StringEvent onThemeChosen;

		void OnEnable ()
		{
            ThemeController.onThemeChanged += OnThemeChanged;
			ThemeController.onThemeChosen += OnThemeChosen;

			// With changeOnEnable, the current theme is sent at once, so listeners catch up on
			// changes made while disabled.
			if (changeOnEnable)
            {
				InvokeThemeChangedEvent();
			}
		}
		
		void OnDisable ()
		{
            ThemeController.onThemeChanged -= OnThemeChanged;
			ThemeController.onThemeChosen -= OnThemeChosen;
		}
		void OnThemeChanged (string theme)
		{
			onThemeChanged.Invoke(theme);
		}

		void OnThemeChosen (string theme)
		{
			onThemeChosen.Invoke(theme);
		}

        /// <summary>
        /// Reads the theme from the registered controller; with none registered, nothing is sent.
        /// </summary>
        public void InvokeThemeChangedEvent()
        {
            var controller = Sylevik.Core.Locator.Get<ThemeController>();

            if (controller != null)
            {
                onThemeChanged.Invoke(controller.theme);
            }
        }
    }
}
