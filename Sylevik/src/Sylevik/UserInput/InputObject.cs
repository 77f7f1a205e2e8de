/*
 * Combines a settable input flag with the component's enabled state and its object's activity.
 * OnInputEnable or OnInputDisable is called only when that combined state changes. Setting the
 * flag, Awake, OnEnable and OnDisable all re-evaluate it, so subclasses only override the two
 * hooks.
 */
using UnityEngine;

namespace Sylevik.UserInput
{
    /// <summary>
    /// Basic input object. Provides inputEnabled functionality.
    /// </summary>
    public class InputObject : MonoBehaviour
    {
        /// <summary>
        /// Last reported combined state; it starts false, so the first evaluation while active
        /// reports an enable.
        /// </summary>
        private bool _lastState = false;
        private bool _inputEnabled = true;

        public static void SetEnabled(GameObject root, bool enabled)
        {
            // The true argument includes inactive children; their flag is stored and their hook
            // runs once they become active.
            InputObject[] inputs = root.GetComponentsInChildren<InputObject>(true);
            foreach (InputObject i in inputs)
                i.inputEnabled = enabled;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Sylevik.UserInput.InputObject"/> input enabled.
        /// </summary>
        /// <value><c>true</c> if input enabled; otherwise, <c>false</c>.</value>
        public bool inputEnabled
        {
            get { return _inputEnabled; }
            set
            {
                _inputEnabled = value;
                UpdateInputEnabled();
            }
        }
        
        void OnEnable()
        {
            UpdateInputEnabled();
        }
        
        void OnDisable()
        {
            UpdateInputEnabled();
        }
        
        void UpdateInputEnabled()
        {
            if (inputEnabled && enabled && gameObject.activeInHierarchy)
            {
                if (!_lastState)
                {
                    _lastState = true;
                    OnInputEnable();
                }
            }
            else
            {
                if (_lastState)
                {
                    _lastState = false;
                    OnInputDisable();
                }
            }
        }
        
        protected virtual void OnInputEnable() {}
        protected virtual void OnInputDisable() {}
        
        /// <summary>
        /// Overrides must call base.Awake() to keep the evaluation on wake.
        /// </summary>
        protected virtual void Awake()
        {
            UpdateInputEnabled();
        }
    }
}
