using UnityEngine;

namespace Sylevik.Core {
/// <summary>
/// Base of the inspector markers for array fields; it only marks, the drawing is the editor's.
/// </summary>
public class ArrayPropertyAttribute : PropertyAttribute {
}

}
