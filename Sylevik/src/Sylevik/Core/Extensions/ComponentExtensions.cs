using UnityEngine;

namespace Sylevik.Core.Extensions
{
	public static class ComponentExtensions
	{
		/// <summary>
		/// The T on the component's object, added first if it has none.
		/// </summary>
		public static T GetOrAddComponent<T>(this Component c) where T : Component
		{
			return c.gameObject.GetOrAddComponent<T>();
		}

		/// <summary>
		/// Enables or disables every T on the object and its children, inactive ones included.
		/// </summary>
		public static void SetBehavioursInChildrenEnabled<T>(this Component c, bool enabled) where T : Behaviour
		{
			foreach (T b in c.GetComponentsInChildren<T>(true))
				b.enabled = enabled;
		}
	}
}
