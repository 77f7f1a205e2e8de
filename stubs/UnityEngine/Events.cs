// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityAction. Calls set up as the
// scene would set them (AddPersistentListener) are copied with their object by Instantiate; listeners
// added by code are not, as in Unity. Written from the project's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	public abstract class UnityEventBase {
		/// <summary>A call wired in the scene: a target object, a method by name, and an optional fixed argument.</summary>
		internal sealed class PersistentCall {
			public Object target;
			public string methodName;
			public object argument;
			public bool hasArgument;
		}
		internal List<PersistentCall> persistent = new List<PersistentCall>();
		protected readonly List<Delegate> listeners = new List<Delegate>();

		/// <summary>Wires a call as the scene would (the host's part): target.methodName(argument), or with the event's own argument.</summary>
		public void AddPersistentListener(Object target, string methodName) { persistent.Add(new PersistentCall { target = target, methodName = methodName }); }
		public void AddPersistentListener(Object target, string methodName, object argument) {
			persistent.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });
		}
		public int GetPersistentEventCount() { return persistent.Count; }
		public void RemoveAllListeners() { listeners.Clear(); }

		protected void InvokeAll(object[] args) {
			foreach (var call in persistent.ToArray()) {
				if (call.target == null) continue;
				var value = call.hasArgument ? call.argument : args.Length > 0 ? args[0] : null;
				Engine.Call(call.target, call.methodName, value, call.hasArgument || args.Length > 0);
			}
			foreach (var d in listeners.ToArray()) d.DynamicInvoke(args);
		}

		internal UnityEventBase CloneFor(Dictionary<object, object> map) {
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			copy.persistent = persistent.Select(p => new PersistentCall {
				target = map.TryGetValue(p.target, out var t) ? (Object)t : p.target,
				methodName = p.methodName, argument = p.argument is Object o && map.TryGetValue(o, out var a) ? a : p.argument, hasArgument = p.hasArgument
			}).ToList();
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { InvokeAll(new object[0]); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase {
		public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
	}
}
