/*
 * Base for components that react to an ITogglable on another object: Awake finds it, and the
 * component listens to its onToggle only while enabled, passing each state to OnToggle.
 */
#region using

using UnityEngine;

#endregion

namespace Sylevik
{
	public abstract class ToggleControllerBase : MonoBehaviour
	{
		public GameObject toggle;

        protected ITogglable _toggle;
		
		void Awake()
		{
			_toggle = toggle.GetComponent(typeof(ITogglable)) as ITogglable;
		}

		void OnEnable()
		{
			_toggle.onToggle += OnToggle;
		}

		void OnDisable()
		{
			_toggle.onToggle -= OnToggle;
		}

		protected abstract void OnToggle(bool state);
	}
}
