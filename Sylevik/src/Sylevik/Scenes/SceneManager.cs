/*
 * Loads scenes through the Application level calls and tracks each load as a pending request until
 * a ManagedScene with the same name starts, which completes the request and raises the finish
 * events. Requests are matched by name, oldest first, and a blocking single-scene load cancels
 * everything pending. Scenes that have started are kept in a list until they are destroyed.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Sylevik.Scenes {
	public class SceneManager : MonoBehaviour {
		protected List<SceneLoadRequest> requests = new List<SceneLoadRequest>();
		
		/// <summary>
		/// Filled only at runtime; NonSerialized keeps Unity from saving it with the component.
		/// </summary>
		[System.NonSerializedAttribute]
		public List<ManagedScene> scenes = new List<ManagedScene>();

		public event System.Action<SceneLoadRequest> onLoadStart = (a) => {};
		public event System.Action<SceneLoadRequest, AsyncOperation> onLoadAsyncStart = (a, b) => {};
		public event System.Action<SceneLoadRequest, float> onLoadProgress = (a, b) => {};
		public event System.Action<SceneLoadRequest, ManagedScene> onLoadFinish = (a, b) => {};
		
		/// <summary>
		/// Removes and returns the oldest pending request for the name, so two loads of the same
		/// scene complete in the order they were made; null when none waits.
		/// </summary>
		protected SceneLoadRequest PopRequest(string name) {
			for (var i = 0; i < requests.Count; i++) {
				if (requests[i].name.Equals(name)) {
					var request = requests[i];
					requests.RemoveAt(i);
					return request;
				}
			}
			return null;
		}
		
		protected void CancelAllRequests() {
			for (var i = 0; i < requests.Count; i++) {
				requests[i].Cancel();
			}
			requests.Clear();
		}
		
		public ManagedScene[] GetScenes(string name) {
			return scenes.Where(s => s.name.Equals(name)).ToArray();
		}

		void OnEnable() {
			ManagedScene.onStart += OnSceneStart;
			ManagedScene.onDestroy += OnSceneDestroy;
		}
		
		void OnDisable() {
			ManagedScene.onStart -= OnSceneStart;
			ManagedScene.onDestroy -= OnSceneDestroy;
		}
		
		void Awake() {
			// Keeps the manager and its pending requests alive across non-additive loads, which
			// would otherwise destroy it before the new scene's ManagedScene could report in.
			DontDestroyOnLoad(gameObject);
		}
		
		public void LoadScene(string name, bool additive = false, bool async = true, System.Action<ManagedScene> callback = null) {
			var request = new SceneLoadRequest(name, additive, async);
			if (callback != null) request.onFinish += callback;
			
			// A synchronous single-scene load replaces everything, so pending requests are
			// cancelled and their callbacks receive null.
			if (!request.async && !request.additive) {
				CancelAllRequests();
			}
			
			requests.Add(request);
			onLoadStart(request);

			AsyncOperation op = null;
			if (additive && async) {
				op = Application.LoadLevelAdditiveAsync(name);
			} else if (async) {
				op = Application.LoadLevelAsync(name);
			} else if (additive) {
				Application.LoadLevelAdditive(name);
			} else {
				Application.LoadLevel(name);
			}
			
			if (op != null) {
				StartCoroutine(HandleAsyncLoadCoroutine(request, op));
				onLoadAsyncStart(request, op);
			}
		}
		
		public void OnSceneStart(ManagedScene scene) {
			var request = PopRequest(scene.name);
			// A scene with no pending request is accepted silently only if it is the first one
			// tracked, as with the scene the game starts in.
			if (request == null) {
				if (scenes.Count == 0) {
					scenes.Add(scene);
				} else {
					Debug.LogWarning("Scene was loaded unexpectedly, without using a SceneManager: " + scene.name, scene);
				}
				return;
			}
			
			scenes.Add(scene);
			
			request.Finish(scene);
			onLoadProgress(request, 1f);
			onLoadFinish(request, scene);
		}
		
		public void OnSceneDestroy(ManagedScene scene) {
			if (scenes.Contains(scene)) {
				scenes.Remove(scene);
			}
		}
		
		private void HandleAsyncLoad(SceneLoadRequest req, AsyncOperation async) {
			StartCoroutine(HandleAsyncLoadCoroutine(req, async));
		}
		
		private IEnumerator HandleAsyncLoadCoroutine(SceneLoadRequest req, AsyncOperation async) {
			while (!async.isDone) {
				onLoadProgress(req, async.progress);
				yield return null;
			}
			yield return async;
		}
	}
}
