using System.Collections.Generic;
using UnityEngine;

namespace Sylevik.Core.Extensions
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// The object itself and all its descendants, inactive ones included, parents before children.
		/// </summary>
		public static GameObject[] GetChildren(this GameObject gameObject)
		{
			var list = new List<GameObject>();
			AddHierarchy(gameObject.transform, list);
			return list.ToArray();
		}

		static void AddHierarchy(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			for (int i = 0; i < t.childCount; i++)
			{
				AddHierarchy(t.GetChild(i), list);
			}
		}
	}
}
