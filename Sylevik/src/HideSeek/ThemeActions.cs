/*
 * Forwards theme selection and confirmation to the ThemeController registered with the locator,
 * and does nothing when none is registered.
 */
using UnityEngine;

namespace HideSeek
{
    public class ThemeActions : MonoBehaviour
    {
        public void SetTheme (string theme)
        {
            var controller = Sylevik.Core.Locator.Get<ThemeController>();

            if (controller != null)
            {
                controller.SetTheme(theme);
            }
        }

        public void ConfirmTheme()
        {
            var controller = Sylevik.Core.Locator.Get<ThemeController>();

            if (controller != null)
            {
                controller.ConfirmTheme();
            }
        }
    }
}
