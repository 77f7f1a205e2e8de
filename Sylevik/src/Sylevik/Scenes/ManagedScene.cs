/*
 * Marks a scene's root object and announces its Start and destruction through static events, which
 * SceneManager uses to match started scenes to load requests by object name.
 */
using UnityEngine;
using Sylevik.Core;
using Sylevik.Scenes;

namespace Sylevik.Scenes {
	public class ManagedScene : MonoBehaviour {
		public static event System.Action<ManagedScene> onStart;
		public static event System.Action<ManagedScene> onDestroy;
		
		protected virtual void Start() {
			if (onStart != null) onStart(this);
		}
		
		protected virtual void OnDestroy() {
			if (onDestroy != null) onDestroy(this);
		}
	}
}
