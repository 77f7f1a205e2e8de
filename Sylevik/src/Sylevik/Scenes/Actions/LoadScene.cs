/*
 * Inspector-facing wrapper that asks the located SceneManager to load a scene and forwards the
 * loaded scene's GameObject to onSceneLoaded. The shorter overloads fill in sceneName, additive
 * and async from the fields.
 */
using UnityEngine;
using Sylevik.Core;
using Sylevik.Core.Events;
using Sylevik.Scenes.Actions;

namespace Sylevik.Scenes.Actions {
	public class LoadScene : MonoBehaviour {
		public string sceneName;
		public bool async;
		public bool additive;
		
		public GameObjectEvent onSceneLoaded;
		
		protected SceneManager sceneManager {
			get { return Locator.Get<SceneManager>(); }
		}
		
		public virtual void Load() {
			Load(sceneName);
		}
		
		public virtual void Load(string sceneName) {
			Load(sceneName, additive, async);
		}
		
		public virtual void Load(string sceneName, bool additive, bool async) {
			sceneManager.LoadScene(sceneName, additive, async, OnSceneLoaded);
		}
		
		private void OnSceneLoaded(ManagedScene scene) {
			// A request cancelled before it finished reports null, so no event fires for it.
			if (scene != null) {
				onSceneLoaded.Invoke(scene.gameObject);
			}
		}
	}
}
