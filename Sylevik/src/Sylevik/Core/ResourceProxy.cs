using UnityEngine;

namespace Sylevik.Core
{
	/// <summary>
	/// A resource named by its path under Resources, loaded on first use and kept until unloaded.
	/// </summary>
	[System.Serializable]
	public class ResourceProxy
	{
		public string path;

		Object loaded;

		public T Load<T>() where T : Object
		{
			if (loaded == null)
				loaded = Resources.Load<T>(path);
			return loaded as T;
		}

		public void Unload()
		{
			loaded = null;
		}
	}
}
