/*
 * Assigns a GameObject to a named public instance field or property through reflection, converted
 * to suit the member's type: the GameObject itself, its Transform, or a component of the member's
 * type found on it.
 */
using UnityEngine;
using System.Reflection;

namespace Sylevik.Core.Actions {
	public class SetGameObjectField : MonoBehaviour {

		public MonoBehaviour behaviour;
		public string field;
		public GameObject objectValue;

		public void Run() {
			SetField(this.behaviour, this.field, this.objectValue);
		}

		public static void SetField(object obj, string field, GameObject value) {

			var type = obj.GetType();

			var fInfo = type.GetField(field, BindingFlags.Instance | BindingFlags.Public);
			if (fInfo != null) {
				var fieldType = fInfo.FieldType;
				if (fieldType == typeof(GameObject)) {
					fInfo.SetValue(obj, value);
				} else if (fieldType == typeof(Transform)) {
					fInfo.SetValue(obj, value.transform);
				} else if (typeof(Component).IsAssignableFrom(fieldType)) {
					// If the GameObject has no component of the field's type, the field keeps its
					// old value and no warning is logged.
					var comp = value.GetComponent(fieldType);
					if (comp != null)
						fInfo.SetValue(obj, comp);
				} else {
					Debug.LogWarning("Invalid field type for field '" + field + "': " + fieldType);
				}
			}

			// The property lookup runs even when a field was found, and it uses the same three
			// conversions and the same warning.
			var pInfo = type.GetProperty(field, BindingFlags.Instance | BindingFlags.Public);
			if (pInfo != null) {
				var fieldType = pInfo.PropertyType;
				if (fieldType == typeof(GameObject)) {
					pInfo.SetValue(obj, value, null);
				} else if (fieldType == typeof(Transform)) {
					pInfo.SetValue(obj, value.transform, null);
				} else if (typeof(Component).IsAssignableFrom(fieldType)) {
					var comp = value.GetComponent(fieldType);
					if (comp != null)
						pInfo.SetValue(obj, comp, null);
				} else {
					Debug.LogWarning("Invalid field type for field '" + field + "': " + fieldType);
				}
			}
		}
	}
}
