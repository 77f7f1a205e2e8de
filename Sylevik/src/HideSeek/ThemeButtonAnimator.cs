/*
 * A theme button whose OnClick passes its configured themeName to themeActions.SetTheme; it also
 * registers as a select, deselect and submit handler with the EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HideSeek
{
	public class ThemeButtonAnimator : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler
    {
        public Animator buttonAnimator;
        public Button playButton;
        public ThemeActions themeActions;
        public string themeName;

        public void OnClick()
        {
            themeActions.SetTheme(themeName);
        }

        public void OnSelect(BaseEventData eventData)
        {

        }

        public void OnDeselect(BaseEventData eventData)
        {

        }

        public void OnSubmit(BaseEventData eventData)
        {

        }
    }
}
