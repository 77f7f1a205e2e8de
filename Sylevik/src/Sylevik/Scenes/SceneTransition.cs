/*
 * Drives a full-screen transition effect around scene loads, using a camera on this object that
 * draws nothing itself and post-processes the frame through a copy of the transition material.
 * State moves from Waiting to Started when StartTransition fades in, to WillLoad when a load
 * begins, to Loading once the last frame of the old scene is captured into a texture, to Finishing
 * when the load ends, and back to Waiting after outDuration. The shader reads three progress
 * values and a _LastTex image that this component sets.
 */
using UnityEngine;
using Sylevik.Core;
using Sylevik.Core.Extensions;
using Sylevik.Math;

namespace Sylevik.Scenes {
	public class SceneTransition : MonoBehaviour {
		enum TransitionState {
			Waiting,
			Started,
			WillLoad,
			Loading,
			Finishing
		}
		
		public float inDuration;
		public Interpolate.Type inInterpolation;
		
		public float outDuration;
		public Interpolate.Type outInterpolation;

		/// <summary>
		/// Scale of the captured frame relative to the screen; 0.5 on a 1920 by 1080 screen gives a
		/// 960 by 540 texture.
		/// </summary>
		[Range(0f, 1f)]
		public float resolution = 1f;
		public Material material;
		public Material clearMaterial;

		private Camera _camera;
		private float transitionStartTime;
		private float transitionLength;
		private Interpolate.Function transitionFunc;
		
		private Texture2D lastSceneTexture;
		private TransitionState state = TransitionState.Waiting;
		
		public Camera camera {
			get {
				if (_camera == null) {
					_camera = GetComponent<Camera>();
				}
				return _camera;
			}
			
			set {
				_camera = value;
			}
		}
		
		protected SceneManager sceneManager {
			get { return Locator.Get<SceneManager>(); }
		}
		
		void Awake() {
			// Copied so that setting progress values does not change the shared material asset.
			material = Instantiate(material);
			
			material.SetFloat("_StartProgress", 0f);
			material.SetFloat("_LoadProgress", 0f);
			material.SetFloat("_FinishProgress", 0f);

			
			lastSceneTexture = new Texture2D((int)(Screen.width * resolution), (int)(Screen.height * resolution));

			gameObject.GetOrAddComponent<Camera>();
			camera.enabled = false;
			camera.clearFlags = CameraClearFlags.Depth;
			// Culling mask 0 and depth 100 make the camera draw no objects and run after
			// lower-depth cameras, so it only applies the image effect on top.
			camera.cullingMask = 0;
			camera.depth = 100f;
		}

		void OnDestroy() {
			// The copied material and the capture texture are made in Awake, so they go here.
			Destroy(material);
			Destroy(lastSceneTexture);
		}
		
		void OnEnable() {
			sceneManager.onLoadStart += OnLoadStart;
			sceneManager.onLoadProgress += OnSceneLoadProgress;
			sceneManager.onLoadFinish += OnLoadFinish;
		}
	
		void OnDisable() {
			sceneManager.onLoadStart -= OnLoadStart;
			sceneManager.onLoadProgress -= OnSceneLoadProgress;
			sceneManager.onLoadFinish -= OnLoadFinish;
		}

		public void StartTransition() {
			camera.enabled = true;

			state = TransitionState.Started;
			
			transitionStartTime = Time.time;
			transitionLength = inDuration;
			transitionFunc = Interpolate.GetFunction(inInterpolation);
		}
		
		void OnLoadStart(SceneLoadRequest req) {
			camera.enabled = true;
			// A load marks the fade-in complete and has the next rendered frame capture the
			// screen.
			material.SetFloat("_StartProgress", 1f);
			// A fade-out left by an earlier transition starts over.
			material.SetFloat("_FinishProgress", 0f);
			state = TransitionState.WillLoad;
		}
		
		void OnSceneLoadProgress(SceneLoadRequest req, float progress) {
			camera.enabled = true;
			material.SetFloat("_LoadProgress", progress);
		}
		
		void OnLoadFinish(SceneLoadRequest req, ManagedScene scene) {
			camera.enabled = true;
			material.SetFloat("_StartProgress", 1f);
			material.SetFloat("_LoadProgress", 1f);
			
			state = TransitionState.Finishing;
			transitionStartTime = Time.time;
			transitionLength = outDuration;
			transitionFunc = Interpolate.GetFunction(outInterpolation);
			
			// FinishTransition turns the camera off after outDuration, when the fade-out is
			// complete.
			Invoke("FinishTransition", outDuration);
		}
		
		void FinishTransition() {
			GetComponent<Camera>().enabled = false;
			state = TransitionState.Waiting;
		}
		
		void OnRenderImage(RenderTexture source, RenderTexture destination) {
			if (state == TransitionState.Waiting || material == null) {
				Graphics.Blit(source, destination);
				return;
			}
			
			float t = 1f;
			// With zero length t is 1 at once; otherwise it is elapsed time over length, e.g. 0.5
			// seconds into a 2 second fade gives 0.25 before interpolation.
			if (transitionLength > 0f) {
				t = transitionFunc(0f, 1f, (Time.time - transitionStartTime) / transitionLength);
			}
			
			if (state == TransitionState.Started) {
				material.SetTexture("_LastTex", source);
				material.SetFloat("_StartProgress", t);
			} else if (state == TransitionState.WillLoad) {
				// ReadPixels reads from the active render target, so the source is scaled to the
				// capture's size, and that copy is made active for the read and reset after.
				RenderTexture scaled = RenderTexture.GetTemporary(lastSceneTexture.width, lastSceneTexture.height);
				Graphics.Blit(source, scaled);
				RenderTexture.active = scaled;
				lastSceneTexture.ReadPixels(new Rect(0f, 0f, lastSceneTexture.width, lastSceneTexture.height), 0, 0);
				lastSceneTexture.Apply();
				RenderTexture.active = null;
				RenderTexture.ReleaseTemporary(scaled);
				
				material.SetTexture("_LastTex", lastSceneTexture);
				state = TransitionState.Loading;
			} else if (state == TransitionState.Finishing) {
				material.SetFloat("_FinishProgress", t);
			}

			// clearMaterial, when set, is drawn into the destination first, before the transition
			// pass.
			if (clearMaterial != null) {
				Graphics.Blit(null, destination, clearMaterial);
			}
			Graphics.Blit(source, destination, material);
		}
	}
}
