using UnityEngine;

namespace Sylevik.Core {
	/// <summary>
	/// Base of the attributes that change how an array field is drawn in the inspector.
	/// </summary>
	public class ArrayPropertyAttribute : PropertyAttribute {
	}
}
