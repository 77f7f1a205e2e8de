/*
 * Makes this object the EventSystem's selected object, either on demand through SetAsSelected or
 * on enable when setOnEnable is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HideSeek
{
	public class SetCurrentNavigation : MonoBehaviour
    {
        public bool setOnEnable;

        public ThemeButtonAnimator buttonAnimator;

        void OnEnable()
        {
            if (setOnEnable)
            {
                SetAsSelected();
            }
        }

        public void SetAsSelected()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
