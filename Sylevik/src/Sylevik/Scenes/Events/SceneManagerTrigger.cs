/*
 * Relays the located SceneManager's load events to inspector UnityEvents, dropping the request and
 * scene arguments so only load progress passes a value on. Subscriptions follow the component's
 * enabled state.
 */
using UnityEngine;
using Sylevik.Core;
using Sylevik.Core.Events;
using UnityEngine.Events;

namespace Sylevik.Scenes.Events {
	public class SceneManagerTrigger : MonoBehaviour {
		public UnityEvent onLoadStart;
		public UnityEvent onLoadAsyncStart;
		public FloatEvent onLoadProgress;
		public UnityEvent onLoadFinish;
		
		protected SceneManager sceneManager {
			get { return Locator.Get<SceneManager>(); }
		}
		
		void OnEnable() {
			sceneManager.onLoadStart += OnLoadStart;
			sceneManager.onLoadAsyncStart += OnLoadAsyncStart;
			sceneManager.onLoadProgress += OnLoadProgress;
			sceneManager.onLoadFinish += OnLoadFinish;
		}
		
		void OnDisable() {
			sceneManager.onLoadStart -= OnLoadStart;
			sceneManager.onLoadAsyncStart -= OnLoadAsyncStart;
			sceneManager.onLoadProgress -= OnLoadProgress;
			sceneManager.onLoadFinish -= OnLoadFinish;
		}
		
		private void OnLoadStart(SceneLoadRequest req) {
			onLoadStart.Invoke();
		}
		
		private void OnLoadAsyncStart(SceneLoadRequest req, AsyncOperation async) {
			onLoadAsyncStart.Invoke();
		}
		
		private void OnLoadProgress(SceneLoadRequest req, float progress) {
			// Values come from the async operation's progress while it is not done, and 1 is sent
			// when the requested scene's ManagedScene starts.
			onLoadProgress.Invoke(progress);
		}
		
		private void OnLoadFinish(SceneLoadRequest req, ManagedScene scene) {
			onLoadFinish.Invoke();
		}
	}
}
