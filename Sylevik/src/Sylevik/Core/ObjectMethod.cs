/*
 * Holds a serializable reference to a public instance method on a Unity object, found by name and
 * by stored parameter types through reflection. The method is called either through reflection or
 * through a cached delegate. While dirty is set, Invoke calls Cache, which resolves the MethodInfo
 * with FindMethodInfo and then binds delegates. A parameterless void method gets a plain Action,
 * and a one-parameter method can get an Action<Object> or Action<GameObject>, chosen by
 * argumentType. Argument values for the reflection route come from ObjectMethodParameter entries,
 * converted by GetActionArguments. Only the method setter sets dirty again, so after changing obj,
 * parameters or argumentType, set dirty by hand before the next Invoke.
 */
using UnityEngine;
using System;
using System.Reflection;
using Sylevik.Core;
using Object = UnityEngine.Object;

namespace Sylevik.Core {
[System.Serializable]
public class ObjectMethod {

	/// <summary>
	/// Public instance methods only, including inherited ones; private and static methods are never
	/// found.
	/// </summary>
	public const BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy;

	public Object obj;
	[SerializeField] private string _method;
	public ArgumentType argumentType;

	[NonSerialized]
	public bool dirty = true;
	public bool externalArgsOnly = false;

	[SerializeField] private ObjectMethodParameter[] parameters;

	/// <summary>
	/// Set by CacheMethod; FastInvoke uses them to choose between the cached Action and reflection.
	/// </summary>
	[NonSerialized] public bool hasParams;
	[NonSerialized] public bool hasReturnValue;

	/// <summary>
	/// Each delegate below stays null unless Cache finds that its case applies; the FastInvoke
	/// overloads call them without a null check.
	/// </summary>
	private System.Reflection.MethodInfo _minfo;
	private Action _action;
	private Action<Object> _actionWithObject;
	private Action<GameObject> _actionWithGameObject;

	public enum ArgumentType {
		Any,
		Object,
		GameObject
	}

#region constructors

	public ObjectMethod() {
	}

	public ObjectMethod(string method) {
		this.method = method;
	}

	public ObjectMethod(Object obj, string method) {
		this.obj = obj;
		this.method = method;
	}

#endregion

#region accessors

	public string method {
		get {
			return _method;
		}
		set {
			if (_method != value) {
				_method = value;
				dirty = true;
			}
		}
	}

	/// <summary>
	/// Resolves lazily through CacheMethod, which also refreshes hasParams and hasReturnValue; it
	/// does not build the delegates or clear dirty.
	/// </summary>
	public System.Reflection.MethodInfo minfo {
		get {
			if (_minfo == null) {
				CacheMethod();
			}
			return _minfo;
		}
	}

#endregion

#region utility functions

	public void ClearParams() {
		parameters = null;
	}

	/// <summary>
	/// Creates one entry with default values per declared parameter, in declaration order, and
	/// stores minfo directly; a later CacheMethod finds it again from these entries' types.
	/// </summary>
	public void InitParams(MethodInfo minfo) {
		if (minfo != null) {
			// cache minfo so we don't need to re-find it that way
			this._minfo = minfo;
			ParameterInfo[] m_params = minfo.GetParameters();
			parameters = new ObjectMethodParameter[m_params.Length];
			for (int i = 0; i < m_params.Length; ++i) {
				parameters[i] = new ObjectMethodParameter(m_params[i].ParameterType, m_params[i].Name);
			}
		} else {
			ClearParams();
		}
	}

	public void CacheMethod() {
		// With parameters null or empty this picks the parameterless overload: for Foo() and
		// Foo(int), Foo() is chosen until entries exist.
		this._minfo = FindMethodInfo(obj, method, parameters);
		hasParams = parameters != null && parameters.Length > 0;
		hasReturnValue = (_minfo.ReturnType != typeof(void));
	}

	public void Cache() {
		CacheMethod();

		// An Action is built only for a method with no parameters and no return value; any other
		// method goes through reflection in FastInvoke.
		if (!hasParams && !hasReturnValue && !(externalArgsOnly && parameters != null && parameters.Length > 0)) {
			this._action = CreateAction(obj, minfo, GetActionArguments(parameters));
		}
		// With exactly one parameter, argumentType chooses which typed delegate to bind; with Any
		// neither is built.
		if (parameters != null && parameters.Length == 1) {
			if (argumentType == ArgumentType.Object) {
				this._actionWithObject = CreateObjectAction(obj, minfo);
			} else if (argumentType == ArgumentType.GameObject) {
				this._actionWithGameObject = CreateGameObjectAction(obj, minfo);
			}
		}
		dirty = false;
	}

	public void Invoke() {
		if (obj == null) {return;}
		if (dirty) {
			Cache();
		}
		FastInvoke();
	}

	public void Invoke(object[] args) {
		if (obj == null) {return;}
		if (dirty) {
			Cache();
		}
		// Always uses reflection with the caller's args and ignores the stored parameter values.
		minfo.Invoke(obj, args);
	}

	public void Invoke(Object arg) {
		if (obj == null) {return;}
		if (dirty) {
			Cache();
		}
		FastInvoke(arg);
	}

	public void Invoke(GameObject arg) {
		if (obj == null) {return;}
		if (dirty) {
			Cache();
		}
		FastInvoke(arg);
	}

	public void FastInvoke() {
		// Stored values are converted on every call, so edits to the parameter entries take effect
		// without re-caching.
		if (hasParams || hasReturnValue) {
			// need to use the slow route
			object[] args = GetActionArguments(parameters);
			minfo.Invoke(obj, args);
		} else {
			_action();
		}
	}

	/// <summary>
	/// Needs Cache to have bound _actionWithObject, which happens only for one parameter with
	/// argumentType Object.
	/// </summary>
	public void FastInvoke(Object obj) {
		_actionWithObject(obj);
	}

	public void FastInvoke(GameObject obj) {
		_actionWithGameObject(obj);
	}

#endregion

#region static functions

	/// <summary>
	/// Matches by name alone, so a name with several public overloads is ambiguous to
	/// Type.GetMethod.
	/// </summary>
	public static System.Reflection.MethodInfo FindMethodInfo(object obj, string method) {
		return obj.GetType().GetMethod(method, bindingFlags);
	}

	public static System.Reflection.MethodInfo FindMethodInfo(object obj, string method, ObjectMethodParameter[] parameters) {
		 Type[] mparams = Type.EmptyTypes;
		if (parameters != null) {
			mparams =  System.Array.ConvertAll<ObjectMethodParameter, Type>(parameters, item => item.type);
		}
		if (mparams == null || mparams.Length == 0) {
			return obj.GetType().GetMethod(method, bindingFlags, null, Type.EmptyTypes, null);
		}
		return obj.GetType().GetMethod(method, bindingFlags, null, mparams, null);
	}

	/// <summary>
	/// Returns null when there is nothing to pass, which MethodInfo.Invoke accepts for a
	/// parameterless method.
	/// </summary>
	public static object[] GetActionArguments(ObjectMethodParameter[] parameters) {
		if (parameters == null || parameters.Length == 0) {
			return null;
		}

		object[] args = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++) {
			Type type = parameters[i].type;
			if (type == typeof(int)) {
				args[i] = parameters[i].intValue;
			} else if (type == typeof(float)) {
				args[i] = parameters[i].floatValue;
			} else if (type == typeof(bool)) {
				args[i] = parameters[i].boolValue;
			} else if (type == typeof(string)) {
				args[i] = parameters[i].stringValue;
			} else if (type == typeof(UnityEngine.Color)) {
				args[i] = parameters[i].colorValue;
			} else if (type == typeof(UnityEngine.Vector2)) {
				// vectorValue is a Vector3, and the cast drops z: (1, 2, 3) becomes (1, 2).
				args[i] = (UnityEngine.Vector2)parameters[i].vectorValue;
			} else if (type == typeof(UnityEngine.Vector3)) {
				args[i] = parameters[i].vectorValue;
			} else if (type == typeof(UnityEngine.Quaternion)) {
				args[i] = parameters[i].quaternionValue;
			} else if (type == typeof(UnityEngine.Rect)) {
				args[i] = parameters[i].rectValue;
			} else if (type.IsEnum) {
				// Enums are stored as their underlying int: intValue 2 gives the member whose
				// value is 2.
				args[i] = Enum.ToObject(type, parameters[i].intValue);
			} else {
				// Every other type, including UnityEngine.Object subclasses, is passed as
				// objValue.
				args[i] = parameters[i].objValue;
			}
		}
		return args;
	}

	public static Action CreateAction(object obj, MethodInfo minfo, object[] args) {

		if (args == null || args.Length == 0) { // don't need to do anything fancy to create the delegate with no args
			if (minfo.ReturnType == typeof(void)) {
				return (Action)Delegate.CreateDelegate(typeof(Action), obj, minfo);
			} else {
				// The return type is known only at runtime, so the generic CreateFuncWrapper<R> is
				// closed over it with MakeGenericMethod.
				MethodInfo wrapperMethod = typeof(ObjectMethod).GetMethod("CreateFuncWrapper");
				MethodInfo wrapperMethodReturnType = wrapperMethod.MakeGenericMethod(new Type[]{ minfo.ReturnType });

				return (Action)wrapperMethodReturnType.Invoke (null, new object[]{obj, minfo});

			}
		} else {
			// need to create one of the more complex CreateActionWrapper and CreateFuncWrapper
			int nargs = args.Length;
			// Generic type arguments come from the runtime types of the values, not from the
			// declared parameter types.
			Type[] types = Array.ConvertAll(args, arg => arg.GetType());
			// Wrapper arguments are laid out as [obj, minfo, a0, a1, ...] to match the wrapper
			// signatures. Two args give four entries for CreateActionWrapper2 or
			// CreateFuncWrapper2. Wrappers exist for one to four arguments.
			object[] funcWrapperParams = new object[nargs + 2];
			funcWrapperParams[0] = obj;
			funcWrapperParams[1] = minfo;
			for (int i = 0; i < nargs; ++i) {
				funcWrapperParams[i + 2] = args[i];
			}

			if (minfo.ReturnType == typeof(void)) { // doesn't return anything, so use an Action
				MethodInfo wrapperMethod = typeof(ObjectMethod).GetMethod("CreateActionWrapper" + nargs);
				MethodInfo wrapperMethodArg = wrapperMethod.MakeGenericMethod(types);
				return (Action)wrapperMethodArg.Invoke(null, funcWrapperParams);
			} else { // returns something, so use a Func
				MethodInfo wrapperMethod = typeof(ObjectMethod).GetMethod("CreateFuncWrapper" + nargs);
                Type[] filledTypes = new Type[nargs+1];
                for (int i = 0; i < nargs; ++i) {
                	filledTypes[i] = types[i];
                }
                // The return type goes last: int F(float, string) becomes
                // CreateFuncWrapper2<float, string, int>.
                filledTypes[nargs] = minfo.ReturnType;
                MethodInfo wrapperMethodArg = wrapperMethod.MakeGenericMethod(filledTypes);
                return (Action)wrapperMethodArg.Invoke(null, funcWrapperParams);
			}
		}
	}

	/// <summary>
	/// Binds a void method to obj; for any other return type it logs a warning and returns null.
	/// </summary>
	public static Action<Object> CreateObjectAction(object obj, MethodInfo minfo) {
		if (minfo.ReturnType == typeof(void)) {
			return (Action<Object>)Delegate.CreateDelegate(typeof(Action<Object>), obj, minfo);
		} else {
			Debug.LogWarning("Caching of method that takes one Object argument but does not return void is not yet supported");
			return null;
		}
	}

	public static Action<GameObject> CreateGameObjectAction(object obj, MethodInfo minfo) {
		if (minfo.ReturnType == typeof(void)) {
			return (Action<GameObject>)Delegate.CreateDelegate(typeof(Action<GameObject>), obj, minfo);
		} else {
			Debug.LogWarning("Caching of method that takes one GameObject argument but does not return void is not yet supported");
			return null;
		}
	}

	/// <summary>
	/// Calls the Func and discards its result, so any return type fits Action.
	/// </summary>
	public static Action CreateFuncWrapper<R>(object obj, MethodInfo minfo) {
		Func<R> func = (Func<R>)Delegate.CreateDelegate(typeof(Func<R>), obj, minfo);
		Action action = new Action(() => { func(); });
		return action;
	}

	/// <summary>
	/// The argument values are captured when the wrapper is created, so later edits to parameter
	/// entries never reach this delegate.
	/// </summary>
	public static Action CreateFuncWrapper1<T1, R>(object obj, MethodInfo minfo, T1 arg1) {
		Func<T1, R> func = (Func<T1, R>)Delegate.CreateDelegate(typeof(Func<T1, R>), obj, minfo);
		Action action = new Action(() => { func(arg1); });
		return action;
	}

	public static Action CreateFuncWrapper2<T1, T2, R>(object obj, MethodInfo minfo, T1 arg1, T2 arg2) {
		Func<T1, T2, R> func = (Func<T1, T2, R>)Delegate.CreateDelegate(typeof(Func<T1, T2, R>), obj, minfo);
		Action action = new Action(() => { func(arg1, arg2); });
		return action;
	}

	public static Action CreateFuncWrapper3<T1, T2, T3, R>(object obj, MethodInfo minfo, T1 arg1, T2 arg2, T3 arg3) {
		Func<T1, T2, T3, R> func = (Func<T1, T2, T3, R>)Delegate.CreateDelegate(typeof(Func<T1, T2, T3, R>), obj, minfo);
		Action action = new Action(() => { func(arg1, arg2, arg3); });
		return action;
	}

	public static Action CreateFuncWrapper4<T1, T2, T3, T4, R>(object obj, MethodInfo minfo, T1 arg1, T2 arg2, T3 arg3, T4 arg4) {
		Func<T1, T2, T3, T4, R> func = (Func<T1, T2, T3, T4, R>)Delegate.CreateDelegate(typeof(Func<T1, T2, T3, T4, R>), obj, minfo);
		Action action = new Action(() => { func(arg1, arg2, arg3, arg4); });
		return action;
	}

	public static Action CreateActionWrapper1<T1>(object obj, MethodInfo minfo, T1 arg1) {
		Action<T1> action1 = (Action<T1>)Delegate.CreateDelegate(typeof(Action<T1>), obj, minfo);
		Action action = new Action(() => { action1(arg1); });
		return action;
	}

	public static Action CreateActionWrapper2<T1, T2>(object obj, MethodInfo minfo, T1 arg1, T2 arg2) {
		Action<T1, T2> action1 = (Action<T1, T2>)Delegate.CreateDelegate(typeof(Action<T1, T2>), obj, minfo);
		Action action = new Action(() => { action1(arg1, arg2); });
		return action;
	}

	public static Action CreateActionWrapper3<T1, T2, T3>(object obj, MethodInfo minfo, T1 arg1, T2 arg2, T3 arg3) {
		Action<T1, T2, T3> action1 = (Action<T1, T2, T3>)Delegate.CreateDelegate(typeof(Action<T1, T2, T3>), obj, minfo);
		Action action = new Action(() => { action1(arg1, arg2, arg3); });
		return action;
	}

	public static Action CreateActionWrapper4<T1, T2, T3, T4>(object obj, MethodInfo minfo, T1 arg1, T2 arg2, T3 arg3, T4 arg4) {
		Action<T1, T2, T3, T4> action1 = (Action<T1, T2, T3, T4>)Delegate.CreateDelegate(typeof(Action<T1, T2, T3, T4>), obj, minfo);
		Action action = new Action(() => { action1(arg1, arg2, arg3, arg4); });
		return action;
	}

#endregion

}

}
