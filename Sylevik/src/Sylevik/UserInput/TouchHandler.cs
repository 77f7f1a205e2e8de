using UnityEngine;
using System.Collections.Generic;

namespace Sylevik.UserInput
{
	/// <summary>
	/// Called for every phase of a touch; the return value is not used.
	/// </summary>
	public delegate void TouchEventHandler(TouchData t);
	/// <summary>
	/// Return true to claim a new touch, which stops it reaching lower-priority and later handlers.
	/// </summary>
	public delegate bool TouchBeganHandler(TouchData t);
	/// <summary>
	/// Return true to claim the touch; hitInfo is the 3D raycast hit that matched this handler's
	/// camera and layer.
	/// </summary>
	public delegate bool TouchBeganRaycastHandler(TouchData t, RaycastHit hitInfo);
	/// <summary>
	/// Return true to claim the touch; hitInfo is the 2D collider under the touch point.
	/// </summary>
	public delegate bool TouchBeganCollider2DHandler(TouchData t, Collider2D hitInfo);

	/// <summary>
	/// Touch data.
	/// </summary>
	public struct TouchData
	{
		/// <summary>
		/// The touch id.
		/// </summary>
		public int id;

		/// <summary>
		/// The position.
		/// </summary>
		public Vector2 position;

		/// <summary>
		/// The delta position.
		/// </summary>
		public Vector2 deltaPosition;
		/// <summary>
		/// Screen position at the frame the touch was first seen, kept for its whole life.
		/// </summary>
		public Vector2 startPosition;

		/// <summary>
		/// The delta time.
		/// </summary>
		public float deltaTime;
		/// <summary>
		/// Time.time when the touch was first seen; lifespan is measured from here.
		/// </summary>
		public float startTime;
		/// <summary>
		/// Seconds since startTime, refreshed every time the touch is handled.
		/// </summary>
		public float lifespan;

		/// <summary>
		/// The phase.
		/// </summary>
		public TouchPhase phase;

		/// <summary>
		/// Never set by TouchHandler, so it starts null for every touch.
		/// </summary>
		public object data;
	}

	/// <summary>
	/// Touch handler.
	/// </summary>
	[AddComponentMenu("Input/TouchHandler")]
	public class TouchHandler : MonoBehaviour
	{
		public bool multitouchEnabled = true;
		/// <summary>
		/// Finger id followed while multitouch is off; -1 means no finger is held yet.
		/// </summary>
		public int singleTouchID = -1;

		public static TouchHandler instance;
		/// <summary>
		/// Cached data keyed by finger id; an entry is removed once its touch ends or is cancelled.
		/// </summary>
		public static Dictionary<int, TouchData> touches = new Dictionary<int, TouchData>();

		private static List<TouchEventDispatcher> _touchEventDispatchers;
		public static event TouchEventHandler onTouchEvent = delegate { };

		public enum TouchEventPhase
		{
			Update,
			FixedUpdate,
			LateUpdate
		}
		/// <summary>
		/// Picks which Unity loop calls HandleTouches; only one of the three loops handles touches.
		/// </summary>
		public TouchEventPhase eventPhase;

		public static event TouchEventHandler onTouchBegan = delegate { };
		public static event TouchEventHandler onTouchStayed = delegate { };
		public static event TouchEventHandler onTouchMoved = delegate { };
		public static event TouchEventHandler onTouchEnded = delegate { };
		public static event TouchEventHandler onTouchCancelled = delegate { };

		/// <summary>
		/// Per-finger event channel, so a handler can follow a single touch through its whole life.
		/// </summary>
		public class TouchEventDispatcher
		{
			public int id;
			public event TouchEventHandler onTouchEvent;

			public void SendEvent (TouchData t)
			{
				if (onTouchEvent != null)
					onTouchEvent (t);
			}
		}

		private struct RaycastHitAndCamera
		{
			public RaycastHit hit;
			public Camera cam;

			public RaycastHitAndCamera (RaycastHit h, Camera c)
			{
				hit = h;
				cam = c;
			}
		}

		public static bool Exists(){
			return instance != null;
		}

		public static void Create(){
			if (!TouchHandler.Exists()){
				GameObject touchHandlerObject = new GameObject("TouchHandler");
				touchHandlerObject.AddComponent<TouchHandler>();
			}
		}

		public static TouchEventDispatcher GetTouchEventDispatcher(TouchData t)
		{
			return GetTouchEventDispatcher (t.id);
		}
		public static TouchEventDispatcher GetTouchEventDispatcher (int id){
			// Linear search; the list holds at most one dispatcher per active finger.
			foreach (TouchEventDispatcher d in _touchEventDispatchers) {
				if (d.id == id){
					return d;
				}
			}
			return null;
		}

		public static void SubscribeHandler(TouchEventHandler handler, TouchData t){
			SubscribeHandler (handler, t.id);
		}
		public static void SubscribeHandler(TouchEventHandler handler, int id){
			TouchEventDispatcher d = GetTouchEventDispatcher (id);
			if (d != null){
				d.onTouchEvent += handler;
			}
		}

		public static void UnsubscribeHandler(TouchEventHandler handler, TouchData t){
			UnsubscribeHandler (handler, t.id);
		}
		public static void UnsubscribeHandler(TouchEventHandler handler, int id){
			TouchEventDispatcher d = GetTouchEventDispatcher (id);
			if (d != null){
				d.onTouchEvent -= handler;
			}
		}

		/// <summary>
		/// The check flag is unused, so a second dispatcher can be added for the same id.
		/// </summary>
		private static TouchEventDispatcher AddDispatcher (int id, bool check = true){
			TouchEventDispatcher d = new TouchEventDispatcher ();
			d.id = id;
			_touchEventDispatchers.Add (d);
			return d;
		}

		private static void RemoveDispatcher(TouchData t){
			RemoveDispatcher (t.id);
		}
		private static void RemoveDispatcher(int id){
			TouchEventDispatcher d = GetTouchEventDispatcher (id);
			if (d == null){
				Debug.LogWarning ("Attempting to remove dispatcher that does not exist for touch: " + id);
				return;
			}
			_touchEventDispatchers.Remove (d);
		}

		/// <summary>
		/// Creates a dispatcher the first time a finger is seen and drops it on Ended or Canceled,
		/// after sending that final event.
		/// </summary>
		private static void FireDispatcher(TouchData t){
			TouchEventDispatcher d = GetTouchEventDispatcher (t.id);
			if (d == null)
				d = AddDispatcher (t.id, false);
			d.SendEvent (t);
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				_touchEventDispatchers.Remove (d);
		}

		void Awake(){
			// Keeps a single instance; a second copy destroys its whole GameObject, not just this
			// component.
			if (TouchHandler.instance != null){
				Debug.LogError("Should only be one instance of TouchHandler, destroying", this);
				Destroy(this.gameObject);
				return;
			}
			instance = this;
			DontDestroyOnLoad(this.gameObject);

			// Created only here, so the static dispatcher lookups throw before the first Awake.
			_touchEventDispatchers = new List<TouchEventDispatcher>();
		}

		void Update ()
		{
			if (eventPhase == TouchEventPhase.Update){
				HandleTouches ();
			}
		}

		void FixedUpdate(){
			if (eventPhase == TouchEventPhase.FixedUpdate){
				HandleTouches ();
			}
		}

		void LateUpdate(){
			if (eventPhase == TouchEventPhase.LateUpdate){
				HandleTouches ();
			}
		}

		/// <summary>
		/// Runs through current touches, updates the cached touch data
		/// and fires the touch events.
		/// </summary>
		void HandleTouches ()
		{
			for (int i = 0; i < Input.touchCount; i++) {
				Touch t = Input.touches [i];
				TouchData d = GetTouchData (t);

				// With multitouch off, the first finger claims singleTouchID and all other fingers
				// are ignored until it ends.
				if (!multitouchEnabled) {
					if (singleTouchID == -1) {
						singleTouchID = d.id;
						UpdateTouchData (ref d, t);
						FireTouchEvents (d);
						CleanupTouch (t);
						// Returns after the single touch, so the fingers later in Input.touches
						// are not read this frame.
						return;
					}

					if (d.id == singleTouchID) {
						UpdateTouchData (ref d, t);
						FireTouchEvents (d);
						CleanupTouch (t);
						return;
					}
					// An ignored finger's cached data goes when it ends, so a later touch with
					// its id starts afresh.
					CleanupTouch (t);
				}
				else {
					UpdateTouchData (ref d, t);
					FireTouchEvents (d);
					CleanupTouch (t);
				}
			}
		}

		/// <summary>
		/// Get the touch data from our cache or register a new one
		/// </summary>
		/// <returns>The touch data.</returns>
		/// <param name="t">The touch.</param>
		TouchData GetTouchData (Touch t)
		{
			TouchData d;
			if (!touches.TryGetValue (t.fingerId, out d)){
				// new touch, register it
				d = new TouchData ();
				d.id = t.fingerId;
				d.startPosition = t.position;
				d.startTime = Time.time;

				// Stored at once, so a touch is cached even if it is never passed to
				// UpdateTouchData.
				touches [d.id] = d;
			}
			return d;
		}

		/// <summary>
		/// Syncs TouchData object with Touch from Unity.
		/// </summary>
		/// <param name="d">TouchData ref.</param>
		/// <param name="t">Touch.</param>
		void UpdateTouchData(ref TouchData d, Touch t){
			d.position = t.position;
			d.deltaPosition = t.deltaPosition;
			d.deltaTime = t.deltaTime;
			d.phase = t.phase;
			d.lifespan = Time.time - d.startTime;
			// TouchData is a struct, so the changed copy has to be written back into the cache.
			touches [d.id] = d;
		}

		/// <summary>
		/// Removes touch data from our cache if its end or cancelled
		/// </summary>
		/// <param name="t">T.</param>
		void CleanupTouch (Touch t)
		{
			if (touches.ContainsKey (t.fingerId)) {
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					touches.Remove (t.fingerId);

					// Frees single-touch mode so the next new finger can take over.
					if (t.fingerId == this.singleTouchID) {
						this.singleTouchID = -1;
					}
				}
			}
		}

		/// <summary>
		/// Fires touch events.
		/// </summary>
		/// <param name="t">TouchData</param>
		void FireTouchEvents (TouchData t)
		{
			// The dispatcher runs first, so a handler that subscribes in HandleManagedTouch misses
			// this Began event unless it calls itself, as TouchJoystick does.
			FireDispatcher (t);
			onTouchEvent (t);

			if (t.phase == TouchPhase.Began) {
				// Managed handlers run before onTouchBegan, and onTouchBegan fires even when a
				// managed handler claims the touch.
				HandleManagedTouch (t);
				onTouchBegan (t);
			}

			if (t.phase == TouchPhase.Stationary) {
				onTouchStayed (t);
			}
			if (t.phase == TouchPhase.Moved) {
				onTouchMoved (t);
			}
			
			if (t.phase == TouchPhase.Ended) {
				onTouchEnded (t);
			}
			if (t.phase == TouchPhase.Canceled) {
				onTouchCancelled (t);
			}
		}

		// MANAGED HANDLER STUFF

		public class ManagedHandler {
			public TouchBeganHandler handler;
			public TouchBeganRaycastHandler raycastHandler;
			public TouchBeganCollider2DHandler collider2DHandler;
			public int layer;
			public Camera camera;
		}
		/// <summary>
		/// Handlers grouped by priority; sortedPriorities keeps the keys from highest to lowest.
		/// </summary>
		private static Dictionary<int, List<ManagedHandler>> _handlers = new Dictionary<int, List<ManagedHandler>>();
		private static List<int> sortedPriorities = new List<int>();
		/// <summary>
		/// Union of every layer any 2D or raycast handler uses; each handler still checks its own
		/// layer after a hit.
		/// </summary>
		private static int layerMask;

		public static ManagedHandler RegisterHandler(TouchBeganHandler handler, int priority = 0){
			ManagedHandler info = new ManagedHandler ();
			info.handler = handler;
			RegisterHandler (info, priority);
			return info;
		}

		public static ManagedHandler RegisterHandler(TouchBeganRaycastHandler handler, string layerName, int priority = 0, Camera camera = null){
			return RegisterHandler (handler, priority, LayerMask.NameToLayer (layerName), camera);
		}
		public static ManagedHandler RegisterHandler(TouchBeganRaycastHandler handler, int priority = 0, int layer = 0, Camera camera = null){
			ManagedHandler info = new ManagedHandler ();
			info.raycastHandler = handler;
			info.layer = layer;
			info.camera = camera;
			RegisterHandler (info, priority);

			// "& 31" keeps the shift inside an int. NameToLayer returns -1 for an unknown name,
			// and -1 & 31 gives layer 31.
			layerMask |= 1 << (layer & 31);
			return info;
		}

		public static ManagedHandler RegisterHandler(TouchBeganCollider2DHandler handler, int priority = 0, int layer = 0, Camera camera = null){
			ManagedHandler info = new ManagedHandler();
			info.collider2DHandler = handler;
			info.layer = layer;
			info.camera = camera;
			RegisterHandler(info, priority);

			layerMask |= 1 << (layer & 31);
			return info;
		}

		public static void RegisterHandler(ManagedHandler handlerInfo, int priority = 0){
			if (!_handlers.ContainsKey (priority)) {
				_handlers.Add (priority, new List<ManagedHandler> ());
				sortedPriorities.Add (priority);
				// Sort then Reverse puts the order high to low, e.g. 10, 0, -100.
				sortedPriorities.Sort ();
				sortedPriorities.Reverse ();
			}
			_handlers [priority].Add (handlerInfo);
		}

		public static void UnregisterHandler(TouchBeganHandler handler){
			foreach (var kvp in _handlers) {
				foreach (var handlerInfo in kvp.Value){
					if (handler == handlerInfo.handler){
						_handlers [kvp.Key].Remove (handlerInfo);
						// Only the first match is removed at each priority. The break has to
						// follow Remove, because changing the list during foreach throws.
						break;
					}
				}
			}
		}

		public static void UnregisterHandler(TouchBeganRaycastHandler handler){
			foreach (var kvp in _handlers) {
				foreach (var handlerInfo in kvp.Value){
					if (handler == handlerInfo.raycastHandler){
						_handlers [kvp.Key].Remove (handlerInfo);
						break;
					}
				}
			}
		}

		public static void UnregisterHandler(TouchBeganCollider2DHandler handler){
			foreach (var kvp in _handlers) {
				foreach (var handlerInfo in kvp.Value){
					if (handler == handlerInfo.collider2DHandler){
						_handlers [kvp.Key].Remove (handlerInfo);
						break;
					}
				}
			}
		}

		public static ManagedHandler GetManagedHandlerInfo(TouchBeganHandler handler){
			foreach (var kvp in _handlers) {
				foreach (var handlerInfo in kvp.Value){
					if (handler == handlerInfo.handler){
						return handlerInfo;
					}
				}
			}
			return null;
		}

		public static ManagedHandler GetManagedHandlerInfo(TouchBeganRaycastHandler handler){
			foreach (var kvp in _handlers) {
				foreach (var handlerInfo in kvp.Value){
					if (handler == handlerInfo.raycastHandler){
						return handlerInfo;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Rebuilds the mask from the raycast and Collider2D handlers' layers.
		/// </summary>
		public void UpdateLayerMask(){
			layerMask = 0;
			foreach(var kvp in _handlers){
				foreach(var handlerInfo in kvp.Value){
					if (handlerInfo.raycastHandler != null || handlerInfo.collider2DHandler != null){
						layerMask |= 1 << (handlerInfo.layer & 31);
					}
				}
			}
		}

		private void HandleManagedTouch(TouchData t){
			// For each priority, highest first: plain handlers, then Collider2D hits, then raycast
			// hits. The first handler that returns true ends the search.
			foreach (int priority in sortedPriorities) {
				// handle managed touches here
				foreach (ManagedHandler handlerInfo in _handlers[priority]) {
					if (handlerInfo.handler != null && handlerInfo.handler (t))
						return;
				}

				#region Handle Collider2D
				// Handles Collider2D

				List<Camera> collider2DCameras = new List<Camera> ();
				List<Camera> raycastCameras = new List<Camera> ();
				// gather the cameras for the collider/raycast handlers, so not to overcheck
				for (int i = 0; i < _handlers[priority].Count; i++) {
					ManagedHandler info = _handlers[priority][i];
					if (info.collider2DHandler != null){
						Camera c = ResolveCamera (info.camera);
						if (c != null && !collider2DCameras.Contains (c))
							collider2DCameras.Add (c);
					}
					else if (info.raycastHandler != null){
						Camera c = ResolveCamera (info.camera);
						if (c != null && !raycastCameras.Contains (c))
							raycastCameras.Add (c);
					}
				}

				// sort cameras by highest depth first
				collider2DCameras.Sort (
					(Camera a, Camera b)=>{
						return b.depth.CompareTo(a.depth);
					});

				// perform camera-based checks and call the handlers that match up
				foreach (Camera c in collider2DCameras) {
					Vector2 worldPoint = c.ScreenToWorldPoint (t.position);
					// Uses the shared layerMask; a hit on another handler's layer is skipped by
					// the layer check below.
					Collider2D[] hits = Physics2D.OverlapPointAll (worldPoint, layerMask);
					for (int index = 0; index < hits.Length; index++) {
						// find matching handlers for this camera
						for (int i = 0; i < _handlers[priority].Count; i++) {
							ManagedHandler info = _handlers[priority][i];

							if (info.collider2DHandler != null){
								Camera handlerCamera = ResolveCamera (info.camera);
								// if it's not the right camera for the collider, skip this handler
								if (handlerCamera != c)
									continue;

								// if the hit layer doesn't match the managed layer don't count
								if (hits[index].gameObject.layer != info.layer)
									continue;

								if (info.collider2DHandler (t, hits[index]))
									return;
							}
						}
					}
				}
				#endregion

				#region Handle Raycast
				// Handles Raycasting
				List<RaycastHitAndCamera> hitInfos = new List<RaycastHitAndCamera> ();

				// perform cam-based raycast checks, gathering every raycast hit into list
				foreach (Camera c in raycastCameras) {
					Ray r = c.ScreenPointToRay (t.position);
					RaycastHit[] hits = Physics.RaycastAll (r, Mathf.Infinity, layerMask);

					for (int index = 0; index < hits.Length; index++) {
						hitInfos.Add (new RaycastHitAndCamera (hits [index], c));
					}
				}

				// sort all raycast hits by the closest distance
				hitInfos.Sort (
					(RaycastHitAndCamera a, RaycastHitAndCamera b)=>{
						return a.hit.distance.CompareTo (b.hit.distance);
					}
				);

				// for every closest raycast, call the closest matching handler
				// this ensures the highest priority and closest raycast gets checked first
				foreach (RaycastHitAndCamera hitInfo in hitInfos) {
					foreach (ManagedHandler info in _handlers[priority]){
						if (info.raycastHandler != null){
							Camera handlerCamera = ResolveCamera (info.camera);
							// if it's not the right camera for the raycast, skip this handler
							if (handlerCamera != hitInfo.cam)
								continue;

							// if the hit layer doesn't match the handler layer, skip this handler
							if (hitInfo.hit.collider.gameObject.layer != info.layer)
								continue;

							if (info.raycastHandler (t, hitInfo.hit)){
								return;
							}
						}
					}
				}
				#endregion
			}
		}

		/// <summary>
		/// Returns the given camera, or the main camera when none is given.
		/// </summary>
		private Camera ResolveCamera(Camera c){
			if (c == null)
				return Camera.main;
			return c;
		}
	}
}
