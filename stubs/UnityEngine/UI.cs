// Stand-in for the Unity engine (UnityEngine.UI and the canvas types): graphics, text, images, buttons
// and toggles keep their values; buttons and toggles answer the event system's clicks. Written from the
// project's calls; not Unity's code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine {
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour {
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public int sortingOrder { get; set; }
	}
	public sealed class CanvasGroup : Behaviour {
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour {
		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		public virtual string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
	}

	public class Image : MaskableGraphic {
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class RawImage : MaskableGraphic {
		public Texture texture { get; set; }
	}

	public class Selectable : UIBehaviour {
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		/// <summary>
		/// Only this component's own flag and enabled state count here, while Unity also treats a
		/// selectable as not interactable when a parent CanvasGroup has interactable off.
		/// </summary>
		public bool IsInteractable() { return interactable && isActiveAndEnabled; }
		public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
		public virtual void OnSubmit(BaseEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
	}

	public class ToggleGroup : UIBehaviour { }

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public Graphic graphic { get; set; }
		/// <summary>
		/// The group is stored but never consulted, so switching a toggle on leaves the others in
		/// its group on, and a click can switch off the last one, unlike Unity.
		/// </summary>
		public ToggleGroup group { get; set; }
		bool _isOn;
		public bool isOn {
			get { return _isOn; }
			set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
		}
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }
		public virtual void OnSubmit(BaseEventData eventData) { if (IsInteractable()) isOn = !isOn; }
	}

	public class Slider : Selectable {
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		/// <summary>
		/// Changing minValue or maxValue does not clamp the current value again here, unlike
		/// Unity's slider, which re-clamps it.
		/// </summary>
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		float _value;
		public float value {
			get { return _value; }
			set { var v = Mathf.Clamp(value, minValue, maxValue); if (_value == v) return; _value = v; onValueChanged.Invoke(v); }
		}
	}

	/// <summary>Hits the raycast-target graphics under its canvas whose screen rectangle holds the point, topmost first.</summary>
	public class GraphicRaycaster : BaseRaycaster {
		internal bool overlay { get { var c = GetComponent<Canvas>(); return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay; } }
		public override void Raycast(PointerEventData eventData, System.Collections.Generic.List<RaycastResult> resultAppendList) {
			var canvas = GetComponent<Canvas>();
			float distance = overlay ? 0f : canvas.planeDistance;
			var graphics = GetComponentsInChildren<Graphic>();
			for (int i = graphics.Length - 1; i >= 0; i--) {
				var g = graphics[i];
				var group = g.GetComponentInParent<CanvasGroup>();
				if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null || (group != null && !group.blocksRaycasts)) continue;
				if (g.rectTransform.ScreenRect().Contains(eventData.position))
					resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this, distance = distance, screenPosition = eventData.position });
			}
		}
	}
}
