/*
 * Base for input components: subclasses implement HandleInput, and OnActivate and OnDeactivate set
 * isActive and raise the matching UnityEvent, staying virtual so subclasses can add to them.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Sylevik.UserInput {
    public abstract class InputHandler : MonoBehaviour {

        public bool isActive { get; protected set; }
        public UnityEvent onActivate;
        public UnityEvent onDeactivate;
        public abstract void HandleInput();

        public virtual void OnActivate() {
            isActive = true;
            onActivate.Invoke();
        }

        public virtual void OnDeactivate() {
            isActive = false;
            onDeactivate.Invoke();
        }
    }
}
