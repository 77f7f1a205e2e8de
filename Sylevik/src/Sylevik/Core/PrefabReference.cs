using UnityEngine;

namespace Sylevik.Core
{
	/// <summary>
	/// A prefab set directly, or named by its path under Resources.
	/// </summary>
	[System.Serializable]
	public class PrefabReference
	{
		public GameObject direct;
		public ResourceProxy resource;

		public bool isSet
		{
			get { return direct != null || (resource != null && !string.IsNullOrEmpty(resource.path)); }
		}

		public GameObject prefab
		{
			get { return direct != null ? direct : resource.Load<GameObject>(); }
		}
	}
}
