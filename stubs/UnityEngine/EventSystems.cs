// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system, its handler interfaces and
// event data, and the raycasters. Written from the project's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems {
	/// <summary>
	/// Interfaces, event data, an event system and a mouse-driven input module, which raycasts
	/// under the pointer and calls the hit object's handlers up its hierarchy.
	/// </summary>
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
		public EventSystem eventSystem { get; private set; }
		public GameObject selectedObject { get { return eventSystem == null ? null : eventSystem.currentSelectedGameObject; } }
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public struct RaycastResult {
		public GameObject gameObject { get; set; }
		public BaseRaycaster module { get; set; }
		public float distance { get; set; }
		public Vector3 worldPosition { get; set; }
		public Vector3 worldNormal { get; set; }
		public Vector2 screenPosition { get; set; }
		public bool isValid { get { return gameObject != null; } }
	}

	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerEnter { get; set; }
		public bool dragging { get; set; }
		public int clickCount { get; set; }
	}

	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		/// <summary>
		/// Nothing here reads this, so it is never selected at start, unlike Unity, whose input
		/// module selects it on activation when nothing else is selected.
		/// </summary>
		public GameObject firstSelectedGameObject { get; set; }
		public bool sendNavigationEvents { get; set; } = true;
		internal bool pointerOverObject;

		protected virtual void OnEnable() { if (current == null) current = this; }
		protected virtual void OnDisable() { if (current == this) current = null; }
		protected virtual void Update() {
			if (current != this) return;
			var module = GetComponent<BaseInputModule>();
			if (module != null && module.isActiveAndEnabled) module.Process();
		}

		/// <summary>
		/// Both overloads ignore the pointer id and return a flag that is set only between a press
		/// that hit an object and its release, whereas Unity reports whether the given pointer is
		/// over an event-system object.
		/// </summary>
		public bool IsPointerOverGameObject() { return pointerOverObject; }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverObject; }

		/// <summary>Deselects the current object and selects the new one, calling their handlers.</summary>
		public void SetSelectedGameObject(GameObject selected) {
			if (selected == currentSelectedGameObject) return;
			var data = new BaseEventData(this);
			if (currentSelectedGameObject != null)
				foreach (var h in currentSelectedGameObject.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
			currentSelectedGameObject = selected;
			if (selected != null)
				foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data);
		}
	}

	public abstract class BaseRaycaster : UIBehaviour {
		public virtual Camera eventCamera { get { return Camera.main; } }
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}

	public class PhysicsRaycaster : BaseRaycaster {
		public LayerMask eventMask { get; set; } = -1;
		public override Camera eventCamera { get { return GetComponent<Camera>() ?? Camera.main; } }
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) {
			var cam = eventCamera;
			if (cam == null) return;
			foreach (var hit in Physics.RaycastAll(cam.ScreenPointToRay(eventData.position), cam.farClipPlane, eventMask.value))
				resultAppendList.Add(new RaycastResult { gameObject = hit.collider.gameObject, module = this, distance = hit.distance, worldPosition = hit.point, worldNormal = hit.normal, screenPosition = eventData.position });
		}
	}

	public abstract class BaseInputModule : UIBehaviour {
		public abstract void Process();
	}

	/// <summary>
	/// Turns the mouse (the host's taps and drags) and the Submit button into pointer events, as Unity's
	/// module does: the nearest raycast result gets the press, click and drag handlers up its hierarchy.
	/// </summary>
	public class StandaloneInputModule : BaseInputModule {
		public string submitButton { get; set; } = "Submit";
		PointerEventData pointer;
		/// <summary>
		/// Fixed at 5 pixels here; Unity takes the threshold from EventSystem.pixelDragThreshold,
		/// 10 by default.
		/// </summary>
		const float dragThreshold = 5f;

		protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

		static GameObject Handler<T>(GameObject go) where T : IEventSystemHandler {
			for (var t = go == null ? null : go.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
			return null;
		}

		static void Execute<T>(GameObject go, Action<T> call) where T : IEventSystemHandler {
			if (go == null) return;
			foreach (var h in go.GetComponents<T>())
				if (!(h is Behaviour b) || b.isActiveAndEnabled) call(h);
		}

		/// <summary>The nearest hit: overlay canvases first, then everything else by distance from the camera.</summary>
		static RaycastResult RaycastAll(PointerEventData data) {
			var results = new List<RaycastResult>();
			foreach (var r in Object.FindObjectsOfType<BaseRaycaster>()) r.Raycast(data, results);
			return results.OrderBy(h => h.module is UI.GraphicRaycaster g && g.overlay ? 0 : 1).ThenBy(h => h.distance).FirstOrDefault();
		}

		/// <summary>Where the pointer is: the mouse here (Unity's module reads it in GetMousePointerEventData, which subclasses override).</summary>
		protected virtual Vector2 GetPointerPosition() { return Input.mousePosition; }

		public override void Process() {
			var system = eventSystem;
			// Submit goes out even when sendNavigationEvents is false, unlike Unity, which sends
			// it only while navigation events are on.
			if (Input.GetButtonDown(submitButton) && system.currentSelectedGameObject != null)
				Execute<ISubmitHandler>(system.currentSelectedGameObject, h => h.OnSubmit(new BaseEventData(system)));

			Vector2 position = GetPointerPosition();
			if (Input.GetMouseButtonDown(0)) {
				pointer = new PointerEventData(system) { position = position, pressPosition = position, delta = Vector2.zero };
				var hit = RaycastAll(pointer);
				pointer.pointerCurrentRaycast = pointer.pointerPressRaycast = hit;
				system.pointerOverObject = hit.gameObject != null;
				var down = Handler<IPointerDownHandler>(hit.gameObject);
				Execute<IPointerDownHandler>(down, h => h.OnPointerDown(pointer));
				pointer.pointerPress = Handler<IPointerClickHandler>(hit.gameObject) ?? down;
				pointer.pointerDrag = Handler<IDragHandler>(hit.gameObject);
				// A press that hits nothing leaves the selection as it is here; Unity clears the
				// selection whenever the pressed object's select handler is not the selected
				// object.
				if (hit.gameObject != null && Handler<ISelectHandler>(hit.gameObject) == null) system.SetSelectedGameObject(null);
				return;
			}
			if (pointer == null) return;
			pointer.delta = position - pointer.position;
			pointer.position = position;
			if (pointer.pointerDrag != null && !pointer.dragging && (position - pointer.pressPosition).magnitude >= dragThreshold) {
				Execute<IBeginDragHandler>(pointer.pointerDrag, h => h.OnBeginDrag(pointer));
				pointer.dragging = true;
				if (pointer.pointerPress != pointer.pointerDrag) {
					Execute<IPointerUpHandler>(pointer.pointerPress, h => h.OnPointerUp(pointer));
					pointer.pointerPress = null;
				}
			}
			if (pointer.dragging && pointer.delta.sqrMagnitude > 0f)
				Execute<IDragHandler>(pointer.pointerDrag, h => h.OnDrag(pointer));
			if (Input.GetMouseButtonUp(0)) {
				var hit = RaycastAll(pointer);
				pointer.pointerCurrentRaycast = hit;
				Execute<IPointerUpHandler>(pointer.pointerPress, h => h.OnPointerUp(pointer));
				if (pointer.pointerPress != null && Handler<IPointerClickHandler>(hit.gameObject) == pointer.pointerPress)
					Execute<IPointerClickHandler>(pointer.pointerPress, h => h.OnPointerClick(pointer));
				if (pointer.dragging) Execute<IEndDragHandler>(pointer.pointerDrag, h => h.OnEndDrag(pointer));
				pointer = null;
				system.pointerOverObject = false;
			}
		}
	}
}
