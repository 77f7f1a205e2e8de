/*
 * Writes boolValue into the named instance field of target, public or not, through reflection. A
 * field that is not a bool logs a warning, and an unknown name does nothing.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace Sylevik.Core.Actions {
	public class SetBoolField : MonoBehaviour {

		public UnityEngine.Object target;
		public string field;
		public bool boolValue;

		public void Run() {
			var type = target.GetType();
			var info = type.GetField(this.field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (info != null) {
				var fieldType = info.FieldType;

				if (fieldType == typeof(bool)) {
					info.SetValue(this.target, this.boolValue);
				} else {
					Debug.LogWarning("Invalid field type: " + fieldType, this);
				}
			}
		}
	}
}
