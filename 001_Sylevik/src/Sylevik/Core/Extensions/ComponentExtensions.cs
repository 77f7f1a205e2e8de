using UnityEngine;

namespace Sylevik.Core.Extensions
{
	public static class ComponentExtensions
	{
		/// <summary>
		/// The T on the component's object, added first when there is none.
		/// </summary>
		public static T GetOrAddComponent<T>(this Component c) where T : Component
		{
			T found = c.GetComponent<T>();
			return found != null ? found : c.gameObject.AddComponent<T>();
		}
	}
}
