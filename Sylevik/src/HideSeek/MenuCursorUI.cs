/*
 * Publishes the cursor controller's state to a UIDataSource: on enable and on each controller
 * change it builds a fresh UIData holding the pointer-over-object flag, the pixel position and the
 * normalized position, and assigns it as the source's data.
 */
using UnityEngine;
using Sylevik.UI;

namespace HideSeek
{
    [RequireComponent(typeof(UIDataSource))]
    public class MenuCursorUI : MonoBehaviour
    {

        public MenuCursorController controller;
        UIDataSource dataSource;

        #region Monobehaviours
        void Awake()
        {
            dataSource = GetComponent<UIDataSource>();
        }

        void OnEnable()
        {
            controller.onChange += OnChange;
            OnChange();
        }

        void OnDisable()
        {
            controller.onChange -= OnChange;
        }
        #endregion


        void OnChange()
        {
            var data = new UIData();
            data["isPointerOverObject"] = controller.isPointerOverObject;
            data["position"] = controller.position;
            data["normalizedPosition"] = controller.normalizedPosition;
            dataSource.data = data;
        }
    }
}
