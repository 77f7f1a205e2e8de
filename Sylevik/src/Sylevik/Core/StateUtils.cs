/*
 * Builds one callback per enum member by looking up, on an object, a parameterless void method
 * named by filling nameFormat with the member name. Both helpers bind valid methods to obj as
 * Action delegates. They store an empty action for any missing, abstract or non-void method, so
 * callers can invoke every entry without null checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using Sylevik.Core;

namespace Sylevik.Core {
public static class StateUtils {

	/// <summary>
	/// Unlike ObjectMethod, this finds private and static methods too.
	/// </summary>
	public const BindingFlags bindingFlags = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy;

	public static Dictionary<T, Action> GetActions<T>(object obj, string nameFormat) where T : struct, IConvertible {
		// The generic constraint cannot require an enum, so it is checked at run time.
		if (!typeof(T).IsEnum) {
			throw new ArgumentException("T must be an enum type");
		}

		Dictionary<T, Action> rv = new Dictionary<T, Action>();
		Type type = obj.GetType();
		foreach (T t in Enum.GetValues(typeof(T))) {
			// With nameFormat "On{0}Enter" and member Idle, this looks up OnIdleEnter.
			string name = string.Format(nameFormat, t.ToString());
			MethodInfo minfo = type.GetMethod(name, bindingFlags, null, Type.EmptyTypes, null);
			if (minfo == null || minfo.IsAbstract || minfo.ReturnType != typeof(void)) { // not valid
				rv[t] = () => { };
			} else {
				rv[t] = (Action)Delegate.CreateDelegate(typeof(Action), obj, minfo);
			}
		}
		return rv;
	}

	public static Action[] GetActionsArray(Type enumType, object obj, string nameFormat) {
		string[] names = System.Enum.GetNames(enumType);
		Action[] actions = new Action[names.Length];

		Type type = obj.GetType();

		// Index i follows Enum.GetNames order, which is sorted by value; for an enum with default
		// values 0..n-1, the index equals the value.
		for (int i = 0; i < names.Length; ++i) {
			string nameEnum = names[i];
			string nameFunc = string.Format(nameFormat, nameEnum);
			MethodInfo minfo = type.GetMethod(nameFunc, bindingFlags, null, System.Type.EmptyTypes, null);
			if (minfo == null || minfo.IsAbstract || minfo.ReturnType != typeof(void)) { // not valid
				actions[i] = () => { };
			} else {
				actions[i] = (Action)Delegate.CreateDelegate(typeof(Action), obj, minfo);
			}
		}

		return actions;
	}
}
}
