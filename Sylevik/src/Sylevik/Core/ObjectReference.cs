using UnityEngine;

namespace Sylevik.Core {
	/// <summary>
	/// A reference to any Unity object, set in the inspector or handed on at run time through direct.
	/// </summary>
	[System.Serializable]
	public class ObjectReference {
		public Object direct;

		public Object obj {
			get { return this.direct; }
		}
	}
}
