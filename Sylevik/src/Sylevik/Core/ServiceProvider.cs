using UnityEngine;

namespace Sylevik.Core
{
	/// <summary>
	/// Creates the game's services as children of this object, which lives across scene loads.
	/// </summary>
	public class ServiceProvider : MonoBehaviour
	{
		protected virtual void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Creates a T on a child object and provides it to the Locator.
		/// </summary>
		protected T CreateService<T>() where T : Component
		{
			T service = CreateComponent<T>();
			Locator.Provide<T>(service);
			return service;
		}

		/// <summary>
		/// Creates a T on a child object without providing it.
		/// </summary>
		protected T CreateComponent<T>() where T : Component
		{
			var child = new GameObject(typeof(T).Name);
			child.transform.parent = transform;
			return child.AddComponent<T>();
		}
	}
}
