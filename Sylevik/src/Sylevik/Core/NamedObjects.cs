using UnityEngine;

namespace Sylevik.Core
{
	/// <summary>
	/// Finds scene objects by a path of names, inactive ones included, never prefab assets.
	/// </summary>
	public static class NamedObjects
	{
		/// <summary>
		/// The object at a path such as "Menu/Buttons/Play": the first object named by the first part
		/// (a root object when the path starts with '/') under which the rest of the path is found;
		/// null when there is none.
		/// </summary>
		public static Object Find(string path)
		{
			string[] parts = path.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject g in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
			{
				if (!g.scene.IsValid() || g.name != parts[0] || (path.StartsWith("/") && g.transform.parent != null))
					continue;
				Transform t = parts.Length == 1 ? g.transform : g.transform.Find(parts[1]);
				if (t != null)
					return t.gameObject;
			}
			return null;
		}
	}
}
