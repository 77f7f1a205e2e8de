// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system, its handler interfaces and
// event data, and the raycasters. Written from the project's calls; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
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
		public GameObject firstSelectedGameObject { get; set; }
		public bool sendNavigationEvents { get; set; } = true;
		internal bool pointerOverObject;

		protected virtual void OnEnable() { if (current == null) current = this; }
		protected virtual void OnDisable() { if (current == this) current = null; }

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

	public abstract class BaseInputModule : UIBehaviour { }
	public class StandaloneInputModule : BaseInputModule { }
}
