/*
 * Displays a message whose data is a resource: the resource is instantiated through an
 * InstantiatePrefab component, and the view stays shown until a toggle on that instance reports
 * true, then hides.
 */
using UnityEngine;
using Sylevik.Core;
using Sylevik.Core.Actions;
using Sylevik.Core.Extensions;

namespace Sylevik.Messages {
	public class ResourceMessageView : MessageView {
		public InstantiatePrefab instantiator;
		
		private ToggleBase toggle;

		void OnEnable() {
			if (toggle != null) {
				toggle.onToggle += OnToggle;
			}
		}
		
		void OnDisable() {
			if (toggle != null) {
				toggle.onToggle -= OnToggle;
			}
		}
		
		void Start() {
			// Falls back to an InstantiatePrefab on this object when none is assigned in the
			// inspector.
			if (instantiator == null) {
				instantiator = this.GetOrAddComponent<InstantiatePrefab>();
			}
		}

		protected override void OnShow() {
			var resource = message.data as ResourceProxy;
			// Without a resource nothing is spawned, so the view hides straight away instead of
			// staying shown with no way to finish.
			if (resource == null) {
				Debug.LogWarning("ResourceProxy for message is null: " + message);
				Hide();
				return;
			}
			
			instantiator.prefabResource = resource;
			var instance = instantiator.Run();
			
			if (instance != null) {
				toggle = instance.GetComponent<ToggleBase>();
				if (toggle != null) {
					toggle.onToggle += OnToggle;
				} else {
					Debug.LogError("No Toggle found on prefab, message will not be able to finish", instance);
				}
			}
		}
		
		private void OnToggle(bool state) {
			// A false state is ignored, so only switching on finishes the message.
			if (state) {
				toggle.onToggle -= OnToggle;
				toggle = null;
				Hide();
			}
		}
	}
}
