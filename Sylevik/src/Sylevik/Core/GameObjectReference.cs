using UnityEngine;

namespace Sylevik.Core {
	/// <summary>
	/// A reference to a GameObject, set in the inspector or handed on at run time through direct.
	/// </summary>
	[System.Serializable]
	public class GameObjectReference {
		public GameObject direct;

		public GameObject obj {
			get { return this.direct; }
		}
	}
}
