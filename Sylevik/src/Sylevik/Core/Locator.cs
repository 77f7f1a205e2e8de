using System.Collections.Generic;

namespace Sylevik.Core
{
	/// <summary>
	/// A registry of services, one per type. Providing null takes a service away again.
	/// </summary>
	public static class Locator
	{
		static readonly Dictionary<System.Type, object> services = new Dictionary<System.Type, object>();

		public static void Provide<T>(T service)
		{
			if (service == null || (service is UnityEngine.Object && (service as UnityEngine.Object) == null))
				services.Remove(typeof(T));
			else
				services[typeof(T)] = service;
		}

		/// <summary>
		/// The service provided as T, or null when there is none.
		/// </summary>
		public static T Get<T>()
		{
			object service;
			return services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
		}

		/// <summary>
		/// The named object of type T: a provided service of that name, or a scene object of that name.
		/// </summary>
		public static T Get<T>(string name) where T : class
		{
			object service;
			if (services.TryGetValue(typeof(T), out service) && service is UnityEngine.Object && ((UnityEngine.Object)service).name == name)
				return (T)service;
			foreach (var obj in UnityEngine.Object.FindObjectsOfType(typeof(T)))
				if (obj.name == name) return obj as T;
			return null;
		}
	}
}
