using UnityEngine;

namespace Sylevik.Core
{
	/// <summary>
	/// Base of the attributes that mark how an array field is shown in the inspector.
	/// </summary>
	public class ArrayPropertyAttribute : PropertyAttribute
	{
	}
}
