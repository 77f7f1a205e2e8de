// Stand-in for the Unity engine (UnityEngine): the engine's own state. It keeps the objects, calls the
// scripts' messages by name, runs coroutines and invokes, fills serialized fields, clones and destroys.
// Written from what the project's scripts expect of Unity; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Keeps every GameObject, ScriptableObject, coroutine, pending Invoke and pending destroy in
	/// static lists, and drives the scripts' messages through them. Adding or cloning a component
	/// fills its null serialized fields and wakes it when its object is active. Activating,
	/// enabling and destroying send OnEnable, OnDisable and OnDestroy down the hierarchy. Messages
	/// are found by reflection and cached by type, name and argument count. Frame runs one step in
	/// a fixed order: Start for newly awoken behaviours, then FixedUpdate, Update, coroutines,
	/// invokes, IFrameUpdate parts, LateUpdate, cameras, OnGUI for new keys and for the repaint,
	/// end-of-frame coroutines, and finally the destroys that are due.
	/// </summary>
	internal sealed class PendingInvoke {
		public MonoBehaviour owner;
		public string methodName;
		public float time;
		public float repeatRate;
	}

	internal static class Engine {
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void Reset() {
			foreach (var go in gameObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
			foreach (var so in scriptableObjects.ToArray()) DestroyNow(so);
			gameObjects.Clear(); scriptableObjects.Clear(); coroutines.Clear(); invokes.Clear();
			pendingDestroys.Clear(); awoken.Clear(); started.Clear(); GUI.labels.Clear();
		}

		/// <summary>Objects of the running scene: not assets, not destroyed.</summary>
		internal static IEnumerable<GameObject> SceneObjects() {
			return gameObjects.Where(g => !g.destroyed && g.scene.IsValid()).ToArray();
		}

		internal static IEnumerable<GameObject> Descendants(GameObject go, bool includeInactive) {
			if (!includeInactive && !go.activeInHierarchy) yield break;
			yield return go;
			foreach (var child in go.transform.children.ToArray())
				foreach (var g in Descendants(child.gameObject, includeInactive)) yield return g;
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name, int argCount) {
			var key = (type, name + "/" + argCount);
			if (methodCache.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
				found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount)
					?? (argCount == 1 ? null : t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 1 && m.GetParameters()[0].IsOptional));
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a message by name; a value is passed when the method takes one. Returns whether a method was found.</summary>
		internal static bool Call(object target, string name, object value, bool withValue) {
			var m = withValue ? FindMethod(target.GetType(), name, 1) ?? FindMethod(target.GetType(), name, 0) : FindMethod(target.GetType(), name, 0);
			if (m == null) return false;
			var args = m.GetParameters().Length == 0 ? null : new[] { m.GetParameters()[0].IsOptional && !withValue ? m.GetParameters()[0].DefaultValue : value };
			try {
				var result = m.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour mb)
					StartCoroutine(mb, routine, null);
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		/// <summary>Calls a method by name and hands back what it returns (for StartCoroutine by name).</summary>
		internal static object Invoke(object target, string name, object value) {
			var m = FindMethod(target.GetType(), name, value == null ? 0 : 1) ?? FindMethod(target.GetType(), name, 1);
			if (m == null) throw new MissingMethodException(target.GetType().Name, name);
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		// ---- components and their life cycle ----
		internal static void Attach(GameObject go, Component c) {
			c.go = go;
			go.components.Add(c);
		}

		internal static Component AddComponent(GameObject go, Type type) {
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
			if (type == typeof(RectTransform) && !(go.transform is RectTransform)) {
				var rt = new RectTransform();
				ReplaceTransform(go, rt);
				return rt;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			FillSerializedFields(c, 0);
			Attach(go, c);
			if (go.activeInHierarchy) Wake(c);
			return c;
		}

		static void ReplaceTransform(GameObject go, RectTransform rt) {
			var old = go.transform;
			rt.go = go;
			rt._parent = old._parent;
			if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
			foreach (var child in old.children) { child._parent = rt; rt.children.Add(child); }
			rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
			go.components[0] = rt;
		}

		/// <summary>Awake, then OnEnable when the behaviour is enabled, as Unity does for an active object.</summary>
		static void Wake(Component c) {
			if (!awoken.Add(c)) return;
			if (c is MonoBehaviour mb) {
				Call(mb, "Awake", null, false);
				if (!c.destroyed && mb.enabled && c.go.activeInHierarchy) Call(mb, "OnEnable", null, false);
			}
		}

		internal static void EnabledChanged(Behaviour b) {
			if (b.go == null || !b.go.activeInHierarchy || !(b is MonoBehaviour)) return;
			if (!awoken.Contains(b)) return;
			Call(b, b.enabled ? "OnEnable" : "OnDisable", null, false);
		}

		/// <summary>Runs Awake/OnEnable or OnDisable down a hierarchy whose active state changed.</summary>
		internal static void ActivationChanged(GameObject go, bool wasActive) {
			if (wasActive == go.activeInHierarchy) return;
			var affected = go.activeInHierarchy ? Descendants(go, false).ToList() : AllDescendants(go).Where(g => g.activeSelf || g == go).ToList();
			if (go.activeInHierarchy) {
				foreach (var g in affected)
					foreach (var c in g.components.ToArray()) {
						if (!g.activeInHierarchy) break;
						if (!awoken.Contains(c)) Wake(c);
						else if (c is MonoBehaviour mb && mb.enabled) Call(mb, "OnEnable", null, false);
					}
			}
			else {
				foreach (var g in affected) {
					foreach (var c in g.components.ToArray()) {
						if (c is MonoBehaviour mb && mb.enabled && awoken.Contains(c)) Call(mb, "OnDisable", null, false);
						else if (c is Animator animator) animator.Rebind();
					}
					coroutines.RemoveAll(co => co.owner.go == g);
				}
			}
		}

		static IEnumerable<GameObject> AllDescendants(GameObject go) {
			yield return go;
			foreach (var child in go.transform.children.ToArray())
				foreach (var g in AllDescendants(child.gameObject)) yield return g;
		}

		// ---- destroying ----
		internal static void DestroyLater(Object obj, float delay) {
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				var active = go.activeInHierarchy;
				foreach (var c in go.components.ToArray().Reverse()) DestroyComponent(c, active);
				if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
				go.destroyed = true;
				gameObjects.Remove(go);
			}
			else if (obj is Transform t) {
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c) {
				DestroyComponent(c, c.go.activeInHierarchy);
				c.go.components.Remove(c);
			}
			else {
				if (obj is ScriptableObject) { Call(obj, "OnDisable", null, false); Call(obj, "OnDestroy", null, false); scriptableObjects.Remove((ScriptableObject)obj); }
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c, bool active) {
			if (c is MonoBehaviour mb && awoken.Contains(c)) {
				if (active && mb.enabled) Call(mb, "OnDisable", null, false);
				Call(mb, "OnDestroy", null, false);
			}
			coroutines.RemoveAll(co => co.owner == c);
			invokes.RemoveAll(i => i.owner == c);
			awoken.Remove(c);
			if (c is Behaviour b) started.Remove(b);
			c.destroyed = true;
		}

		// ---- serialized fields ----
		internal static bool IsSerialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type) {
			for (var t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
					if (IsSerialized(f)) yield return f;
		}

		static bool IsSerializableClass(Type t) {
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		/// <summary>Fills null serialized fields as Unity's loader does: empty strings, arrays and lists, new events and serializable classes.</summary>
		internal static void FillSerializedFields(object obj, int depth) {
			if (depth > 7) return;
			foreach (var f in SerializedFields(obj.GetType())) {
				if (f.GetValue(obj) != null) continue;
				var t = f.FieldType;
				object value = null;
				if (t == typeof(string)) value = "";
				else if (t.IsArray && t.GetArrayRank() == 1) value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
				else if (IsSerializableClass(t) || (typeof(Events.UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract)) {
					value = Activator.CreateInstance(t, true);
					FillSerializedFields(value, depth + 1);
				}
				if (value != null) f.SetValue(obj, value);
			}
		}

		// ---- instantiating ----
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) {
			if (original is ScriptableObject so) {
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				var map0 = new Dictionary<object, object>();
				CopyFields(so, copy, map0);
				copy.name = so.name + "(Clone)";
				scriptableObjects.Add(copy);
				Call(copy, "Awake", null, false);
				Call(copy, "OnEnable", null, false);
				return copy;
			}
			if (original is Material mat) return new Material(mat) { name = mat.name + "(Clone)" };
			var sourceGo = original is Component comp ? comp.gameObject : original as GameObject;
			if (sourceGo == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var clone = CloneHierarchy(sourceGo, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
			clone.name = sourceGo.name + "(Clone)";
			var t = clone.transform;
			if (position.HasValue) { t.localPosition = position.Value; t.localRotation = rotation.Value; }
			if (parent != null) {
				t._parent = parent; parent.children.Add(t);
				if (worldPositionStays) {
					var pos = t.localPosition; var rot = t.localRotation;
					t.position = pos; t.rotation = rot;
				}
			}
			if (clone.activeInHierarchy)
				foreach (var g in Descendants(clone, false).ToList())
					foreach (var c in g.components.ToArray())
						if (g.activeInHierarchy) Wake(c);
			return original is Component ? (Object)map[original] : clone;
		}

		static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map) {
			var go = new GameObject(src.name);
			map[src] = go;
			go.tag = src.tag; go.layer = src.layer;
			if (!src.activeSelf) go.SetActive(false);
			var t = go.transform;
			if (src.transform is RectTransform srt) {
				var rt = new RectTransform();
				ReplaceTransform(go, rt);
				rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot; rt.sizeDelta = srt.sizeDelta; rt.anchoredPosition = srt.anchoredPosition;
				t = rt;
			}
			map[src.transform] = t;
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			foreach (var c in src.components) {
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(go, copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children) {
				var cc = CloneHierarchy(child.gameObject, map);
				cc.transform._parent = t;
				t.children.Add(cc.transform);
			}
			return go;
		}

		/// <summary>Copies serialized fields; references into the copied hierarchy point at the copies, plain serializable data is copied by value.</summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			var type = src.GetType();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared)) {
					if (f.IsStatic || f.IsLiteral || f.IsInitOnly) continue;
					if (t.Assembly == typeof(Object).Assembly) {
						if (f.Name == "_enabled" || f.DeclaringType == typeof(Behaviour) || f.IsDefined(typeof(SerializeField), false)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
						continue;
					}
					if (!IsSerialized(f) && !typeof(Events.UnityEventBase).IsAssignableFrom(type)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}

		static object CopyValue(object value, Dictionary<object, object> map) {
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			var t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
			if (value is Array a) {
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			if (value is Events.UnityEventBase ev) return ev.CloneFor(map);
			if (IsSerializableClass(t)) {
				var copy = Activator.CreateInstance(t, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			if (routine == null) { co.done = true; return co; }
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
			foreach (var co in coroutines.Where(c => c.owner == owner && which(c)).ToArray()) { co.done = true; coroutines.Remove(co); }
		}

		/// <summary>Runs a coroutine to its next yield and notes what it waits for.</summary>
		static void Step(Coroutine co) {
			while (co.stack.Count > 0) {
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); break; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				var y = top.Current;
				co.waitingOn = y;
				if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
				else if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		static bool Ready(Coroutine co, bool endOfFrame) {
			switch (co.waitingOn) {
				case null: return !endOfFrame;
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= co.resumeTime;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				default: return !endOfFrame;
			}
		}

		internal static void RunCoroutines(bool endOfFrame) {
			foreach (var co in coroutines.ToArray()) {
				if (co.done || co.owner.destroyed || !coroutines.Contains(co)) continue;
				if (Ready(co, endOfFrame)) Step(co);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate) {
			invokes.Add(new PendingInvoke { owner = owner, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
		}

		internal static void RunInvokes() {
			foreach (var inv in invokes.ToArray()) {
				if (!invokes.Contains(inv) || Time.time < inv.time) continue;
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (inv.repeatRate > 0f) inv.time += inv.repeatRate; else invokes.Remove(inv);
				if (inv.owner.go.activeInHierarchy) Invoke(inv.owner, inv.methodName, null);
			}
		}

		// ---- the frame ----
		static IEnumerable<MonoBehaviour> LiveBehaviours() {
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
		}

		static void Each(string message) {
			foreach (var b in LiveBehaviours())
				if (!b.destroyed && b.isActiveAndEnabled && started.Contains(b)) Call(b, message, null, false);
		}

		internal static void Frame() {
			foreach (var b in LiveBehaviours())
				if (!b.destroyed && b.isActiveAndEnabled && awoken.Contains(b) && started.Add(b)) Call(b, "Start", null, false);
			// Unity calls FixedUpdate on a fixed timestep, zero or more times per frame; here it
			// runs exactly once per frame, just before Update.
			Each("FixedUpdate");
			Each("Update");
			RunCoroutines(false);
			RunInvokes();
			foreach (var part in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<IFrameUpdate>()).ToArray())
				if (!(part is Behaviour b) || b.isActiveAndEnabled) part.EngineUpdate();
			Each("LateUpdate");
			RenderCameras();
			foreach (var key in Input.held.ToArray())
				if (!Input.heldBefore.Contains(key) && Enum.TryParse<KeyCode>(key, out var code)) { Event.current = new Event { type = EventType.KeyDown, keyCode = code }; Each("OnGUI"); }
			// Unity also sends Layout events to OnGUI ahead of these. Here OnGUI only ever sees a
			// KeyDown for each key newly held this frame, then one Repaint, whose labels replace
			// those of the last frame.
			Event.current = new Event { type = EventType.Repaint };
			GUI.labels.Clear();
			Each("OnGUI");
			Event.current = null;
			RunCoroutines(true);
			foreach (var pair in pendingDestroys.ToArray())
				if (pair.Value <= Time.time) { pendingDestroys.Remove(pair); DestroyNow(pair.Key); }
		}

		/// <summary>Each enabled camera, lowest depth first, hands its image (nothing is drawn) to the OnRenderImage of its object's scripts.</summary>
		static void RenderCameras() {
			foreach (var cam in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled).OrderBy(c => c.depth).ToArray())
				foreach (var b in cam.gameObject.components.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToArray()) {
					var m = FindMethod(b.GetType(), "OnRenderImage", 2);
					// Unity hands OnRenderImage the camera's rendered image and a target. Here the
					// source is a new blank texture of screen size and the destination is null, so
					// an effect script gets no real image.
					try { m?.Invoke(b, new object[] { new RenderTexture { width = Screen.width, height = Screen.height }, null }); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				}
		}

		internal static void LoadScene(Action build, bool additive) {
			if (!additive)
				foreach (var go in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray()) DestroyNow(go);
			build();
		}
	}
}
