/*
 * Base component for a screen managed by a ViewController, exposing the controller's show and hide
 * phases and input switching as inspector events. The will-show and will-hide events carry
 * transitionDuration so listeners can time their animations to it.
 */
using UnityEngine;
using System.Collections;
using Sylevik.Core;
using Sylevik.Core.Events;
using UnityEngine.Events;

namespace Sylevik.Scenes {
	public class View : MonoBehaviour {
		public FloatEvent onWillShow;
		public UnityEvent onDidShow;
		
		public FloatEvent onWillHide;
		public UnityEvent onDidHide;
		
		public UnityEvent onInputEnable;
		public UnityEvent onInputDisable;
			
		// controller whose view this is
		public ViewController controller;
		// data contained in view and accessible by an external object
		public Hashtable data;
		
		private bool _inputEnabled = true;

		public float transitionDuration {
			get; set;
		}

		public bool inputEnabled {
			get { return _inputEnabled; }
			
			// Only a real change calls SetInputEnabled, so setting the same value again raises no
			// events.
			set {
				if (_inputEnabled != value) {
					_inputEnabled = value;
					SetInputEnabled(value);
				}
			}
		}

		protected virtual void Start() {
			if (controller == null) {
				Debug.LogWarning("View was created without a ViewController", this);
			}
		}
		
		/// <summary>
		/// Subclasses extend this to switch their own input components, calling the base to keep
		/// the events.
		/// </summary>
		public virtual void SetInputEnabled(bool enabled) {
			if (enabled) {
				onInputEnable.Invoke();
			} else {
				onInputDisable.Invoke();
			}
		}

		public virtual void OnWillShow() {
			onWillShow.Invoke(transitionDuration);
		}
		
		public virtual void OnDidShow() {
			onDidShow.Invoke();
		}
		
		public virtual void OnWillHide() {
			onWillHide.Invoke(transitionDuration);
		}
		
		public virtual void OnDidHide() {
			onDidHide.Invoke();
		}
	}
}
