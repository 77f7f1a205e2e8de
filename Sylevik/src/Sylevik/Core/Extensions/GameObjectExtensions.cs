using UnityEngine;

namespace Sylevik.Core.Extensions
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// The object's T, added first if it has none.
		/// </summary>
		public static T GetOrAddComponent<T>(this GameObject go) where T : Component
		{
			Component c = go.GetComponent(typeof(T));
			return c != null ? (T)c : go.AddComponent<T>();
		}

		/// <summary>
		/// The object itself and all its descendants, inactive ones included.
		/// </summary>
		public static GameObject[] GetChildren(this GameObject go)
		{
			Transform[] ts = go.GetComponentsInChildren<Transform>(true);
			GameObject[] children = new GameObject[ts.Length];
			for (int i = 0; i < ts.Length; i++)
				children[i] = ts[i].gameObject;
			return children;
		}

		public static void Destroy(this GameObject go, Behaviour[] targets)
		{
			for (int i = 0; i < targets.Length; i++)
				Object.Destroy(targets[i]);
		}

		public static void DestroyImmediate(this GameObject go, Behaviour[] targets)
		{
			for (int i = 0; i < targets.Length; i++)
				Object.DestroyImmediate(targets[i]);
		}
	}
}
