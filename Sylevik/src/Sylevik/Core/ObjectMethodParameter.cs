/*
 * Describes one method parameter in serializable form. The type is stored as a type name plus an
 * assembly name, and the value lives in whichever typed field matches that type. The constructor
 * records the type strings and classifies the type into typeEnum. The type property rebuilds the
 * System.Type lazily with Type.GetType. ObjectMethod reads type to look up overloads and to choose
 * which value field to pass.
 */
using System;
using UnityEngine;

namespace Sylevik.Core {
[System.Serializable]
public class ObjectMethodParameter {

	/// <summary>
	/// Not serialized; after deserialization it is rebuilt from typeString and assemblyString on
	/// first access.
	/// </summary>
	private System.Type _type;
	public string typeString;
	public string assemblyString;
	public TypeEnum typeEnum;

	public string name;
	/// <summary>
	/// Also holds enum values as their underlying int.
	/// </summary>
	public int intValue;
	public float floatValue;
	public bool boolValue;
	public string stringValue;
	public UnityEngine.Object objValue;
	public UnityEngine.Color colorValue;
	/// <summary>
	/// Shared by Vector2 and Vector3 parameters; z is ignored for Vector2.
	/// </summary>
	public UnityEngine.Vector3 vectorValue;
	public UnityEngine.Quaternion quaternionValue;
	public UnityEngine.Rect rectValue;

	public enum TypeEnum {
		IntValue,
		FloatValue,
		BoolValue,
		StringValue,
		ObjValue,
		ColorValue,
		Vector2Value,
		Vector3Value,
		RectValue,
		QuaternionValue,
		EnumValue
	}

	public ObjectMethodParameter(System.Type t, string n) {
		typeString = t.ToString();
		assemblyString = t.Assembly.ToString();
		name = n;
		if (t == typeof(int)) {
			typeEnum = TypeEnum.IntValue;
		} else if (t == typeof(float)) {
			typeEnum = TypeEnum.FloatValue;
		} else if (t == typeof(bool)) {
			typeEnum = TypeEnum.BoolValue;
		} else if (t == typeof(string)) {
			typeEnum = TypeEnum.StringValue;
		} else if (t == typeof(UnityEngine.Color)) {
			typeEnum = TypeEnum.ColorValue;
		} else if (t == typeof(UnityEngine.Vector2)) {
			typeEnum = TypeEnum.Vector2Value;
		} else if (t == typeof(UnityEngine.Vector3)) {
			typeEnum = TypeEnum.Vector3Value;
		} else if (t == typeof(UnityEngine.Rect)) {
			typeEnum = TypeEnum.RectValue;
		} else if (t == typeof(UnityEngine.Quaternion)) {
			typeEnum = TypeEnum.QuaternionValue;
		} else if (t.IsEnum) {
			typeEnum = TypeEnum.EnumValue;
		} else {
			typeEnum = TypeEnum.ObjValue;
		}
	}

	public System.Type type {
		get {
			if (_type == null) {
				// Joins into an assembly-qualified name such as "System.Int32, " plus the assembly
				// display name; if it fails to resolve, _type stays null and the lookup is retried
				// on the next access.
				_type = System.Type.GetType(typeString + ", " + assemblyString);
			}
			return _type;
		}
	}
}
}
