// Stand-in for the Unity engine (UnityEngine): the Animator (Mecanim) with its RuntimeAnimatorController,
// AnimatorOverrideController, StateMachineBehaviour and AnimatorStateInfo. The controller's states,
// transitions and parameters (in Unity an asset made in the editor, UnityEditor.Animations) are built in
// code by the host here, with a small API named after the editor's. Transitions are instant (no blending).
// Written from the project's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine {
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

	public sealed class AnimatorControllerParameter {
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
		internal object defaultValue {
			get {
				switch (type) {
					case AnimatorControllerParameterType.Float: return defaultFloat;
					case AnimatorControllerParameterType.Int: return defaultInt;
					case AnimatorControllerParameterType.Bool: return defaultBool;
					default: return false;
				}
			}
		}
	}

	public struct AnimatorCondition {
		public AnimatorConditionMode mode;
		public string parameter;
		public float threshold;
	}

	/// <summary>A transition is taken when all its conditions hold and, with hasExitTime, once the state's normalized time has reached exitTime.</summary>
	public sealed class AnimatorStateTransition {
		public AnimatorState destinationState { get; set; }
		public readonly List<AnimatorCondition> conditions = new List<AnimatorCondition>();
		public bool hasExitTime { get; set; }
		public float exitTime { get; set; } = 1f;
		/// <summary>For any-state transitions: whether it may be taken from its own destination state.</summary>
		public bool canTransitionToSelf { get; set; } = true;
		public void AddCondition(AnimatorConditionMode mode, float threshold, string parameter) {
			conditions.Add(new AnimatorCondition { mode = mode, threshold = threshold, parameter = parameter });
		}
	}

	public sealed class AnimatorState {
		public string name { get; set; }
		public AnimationClip motion { get; set; }
		public float speed { get; set; } = 1f;
		public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		public readonly List<AnimatorStateTransition> transitions = new List<AnimatorStateTransition>();
		public AnimatorStateTransition AddTransition(AnimatorState destinationState) {
			var t = new AnimatorStateTransition { destinationState = destinationState };
			transitions.Add(t);
			return t;
		}
		public T AddStateMachineBehaviour<T>() where T : StateMachineBehaviour {
			var b = ScriptableObject.CreateInstance<T>();
			behaviours.Add(b);
			return b;
		}
	}

	/// <summary>A layer and its state machine: the states, the default (first added) state and the any-state transitions.</summary>
	public sealed class AnimatorControllerLayer {
		public string name { get; set; }
		public AnimatorState defaultState { get; set; }
		public readonly List<AnimatorState> states = new List<AnimatorState>();
		public readonly List<AnimatorStateTransition> anyStateTransitions = new List<AnimatorStateTransition>();
		public AnimatorState AddState(string name, AnimationClip motion) {
			var s = new AnimatorState { name = name, motion = motion };
			states.Add(s);
			if (defaultState == null) defaultState = s;
			return s;
		}
		public AnimatorStateTransition AddAnyStateTransition(AnimatorState destinationState) {
			var t = new AnimatorStateTransition { destinationState = destinationState };
			anyStateTransitions.Add(t);
			return t;
		}
	}

	/// <summary>The controller asset: parameters with their defaults, and layers starting with "Base Layer".</summary>
	public class RuntimeAnimatorController : Object {
		readonly List<AnimatorControllerParameter> ownParameters = new List<AnimatorControllerParameter>();
		readonly List<AnimatorControllerLayer> ownLayers = new List<AnimatorControllerLayer> { new AnimatorControllerLayer { name = "Base Layer" } };

		/// <summary>The controller that holds the state machine (an override controller's wrapped one).</summary>
		internal virtual RuntimeAnimatorController source { get { return this; } }
		/// <summary>The clip a state plays under this controller.</summary>
		internal virtual AnimationClip ClipFor(AnimationClip clip) { return clip; }

		public List<AnimatorControllerParameter> parameters { get { return source == this ? ownParameters : source.parameters; } }
		public List<AnimatorControllerLayer> layers { get { return source == this ? ownLayers : source.layers; } }
		public AnimatorControllerParameter AddParameter(string name, AnimatorControllerParameterType type) {
			var p = new AnimatorControllerParameter { name = name, type = type };
			parameters.Add(p);
			return p;
		}
		public AnimatorControllerLayer AddLayer(string name) {
			var l = new AnimatorControllerLayer { name = name };
			layers.Add(l);
			return l;
		}
	}

	/// <summary>Runs the state machine of another controller, playing other clips in place of some of its clips (by the original clip's name).</summary>
	public sealed class AnimatorOverrideController : RuntimeAnimatorController {
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		internal override RuntimeAnimatorController source { get { return runtimeAnimatorController == null ? this : runtimeAnimatorController.source; } }
		internal override AnimationClip ClipFor(AnimationClip clip) {
			if (clip != null && overrides.TryGetValue(clip.name, out var o)) return o;
			return runtimeAnimatorController == null ? clip : runtimeAnimatorController.ClipFor(clip);
		}
		/// <summary>The clip played in place of the original clip of that name (the original itself when none is set).</summary>
		public AnimationClip this[string name] {
			get {
				if (overrides.TryGetValue(name, out var o)) return o;
				return layers.SelectMany(l => l.states).Select(s => s.motion).FirstOrDefault(c => c != null && c.name == name);
			}
			set { if (value == null) overrides.Remove(name); else overrides[name] = value; }
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public struct AnimatorStateInfo {
		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get; internal set; }
		public bool loop { get; internal set; }
		/// <summary>Whether the state is called name: its short name or its "Layer.State" full path.</summary>
		public bool IsName(string name) {
			int hash = Animator.StringToHash(name);
			return hash == fullPathHash || hash == shortNameHash;
		}
	}

	/// <summary>
	/// Keeps parameters and runs each layer's state machine once a frame after Update: advances the current
	/// state by deltaTime * speed * the state's speed, fires the clip's events passed this frame by SendMessage,
	/// calls OnStateUpdate, then takes the first transition that is due (any-state ones first), consuming its
	/// triggers and calling OnStateExit on the old state and OnStateEnter on the new one.
	/// </summary>
	public class Animator : Behaviour, IFrameUpdate {
		[SerializeField] RuntimeAnimatorController controller;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly Dictionary<AnimatorState, StateMachineBehaviour[]> instances = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
		readonly Dictionary<int, float> weights = new Dictionary<int, float>();
		AnimatorState[] current;
		float[] times;
		int generation;

		public float speed { get; set; } = 1f;

		/// <summary>Starts over with the same controller; Unity does this too when the animator's object is deactivated.</summary>
		internal void Rebind() { values.Clear(); instances.Clear(); current = null; generation++; }

		/// <summary>Assigning a controller starts over: parameters back to their defaults, each layer back to its default state.</summary>
		public RuntimeAnimatorController runtimeAnimatorController {
			get { return controller; }
			set { controller = value; values.Clear(); instances.Clear(); current = null; generation++; }
		}

		List<AnimatorControllerLayer> layers { get { return controller == null ? new List<AnimatorControllerLayer>() : controller.layers; } }
		public int layerCount { get { return layers.Count; } }
		public string GetLayerName(int layerIndex) { return layers[layerIndex].name; }
		public void SetLayerWeight(int layerIndex, float weight) { weights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : weights.TryGetValue(layerIndex, out var w) ? w : 0f; }

		/// <summary>Unity's hash of a state or parameter name: the CRC-32 of its UTF-8 bytes.</summary>
		public static int StringToHash(string name) {
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name)) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
			}
			return (int)~crc;
		}

		// ---- parameters: with a controller only its declared ones; with none, any name is kept ----
		AnimatorControllerParameter Declared(string name) {
			var p = controller == null ? null : controller.parameters.FirstOrDefault(x => x.name == name);
			if (controller != null && p == null) Debug.LogWarning("Parameter '" + name + "' does not exist.", this);
			return p;
		}
		void Set(string name, object value) { if (controller == null || Declared(name) != null) values[name] = value; }
		T Get<T>(string name) {
			var p = Declared(name);
			if (controller != null && p == null) return default(T);
			object v;
			if (!values.TryGetValue(name, out v)) v = p == null ? default(T) : p.defaultValue;
			return (T)Convert.ChangeType(v, typeof(T));
		}
		public void SetBool(string name, bool value) { Set(name, value); }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetTrigger(string name) { Set(name, true); }
		public void ResetTrigger(string name) { Set(name, false); }

		// ---- states ----
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			if (layerIndex < 0 || layerIndex >= layerCount) return default(AnimatorStateInfo);
			if (current == null) return Info(layerIndex, layers[layerIndex].defaultState, 0f);
			return Info(layerIndex, current[layerIndex], times[layerIndex]);
		}

		/// <summary>A state without a clip lasts one second.</summary>
		float Length(AnimatorState state) { var clip = controller.ClipFor(state.motion); return clip != null ? clip.length : 1f; }
		bool Loops(AnimatorState state) { var clip = controller.ClipFor(state.motion); return clip != null && clip.isLooping; }

		AnimatorStateInfo Info(int layerIndex, AnimatorState state, float time) {
			if (state == null) return default(AnimatorStateInfo);
			float length = Length(state);
			return new AnimatorStateInfo {
				fullPathHash = StringToHash(layers[layerIndex].name + "." + state.name), shortNameHash = StringToHash(state.name),
				normalizedTime = length > 0f ? time / length : 0f, length = length, speed = state.speed, loop = Loops(state)
			};
		}

		/// <summary>The state's behaviours for this animator: [SharedBetweenAnimators] ones as they are, the others copied.</summary>
		StateMachineBehaviour[] Behaviours(AnimatorState state) {
			if (!instances.TryGetValue(state, out var list))
				instances[state] = list = state.behaviours.Select(b => b.GetType().IsDefined(typeof(SharedBetweenAnimatorsAttribute), true) ? b : Instantiate(b)).ToArray();
			return list;
		}

		/// <summary>Calls a behaviour message on the state's behaviours; false when a callback assigned another controller.</summary>
		bool Notify(int layerIndex, AnimatorState state, Action<StateMachineBehaviour, AnimatorStateInfo> message) {
			int gen = generation;
			foreach (var b in Behaviours(state)) {
				try { message(b, Info(layerIndex, state, times[layerIndex])); }
				catch (Exception e) { Debug.LogException(e); }
				if (gen != generation || destroyed) return false;
			}
			return true;
		}

		void IFrameUpdate.EngineUpdate() {
			if (controller == null) return;
			int gen = generation;
			if (current == null) {
				current = new AnimatorState[layerCount];
				times = new float[layerCount];
				for (int i = 0; i < current.Length; i++) {
					current[i] = layers[i].defaultState;
					if (current[i] != null && !Notify(i, current[i], (b, info) => b.OnStateEnter(this, info, i))) return;
				}
			}
			for (int i = 0; gen == generation && !destroyed && i < current.Length; i++) UpdateLayer(i);
		}

		void UpdateLayer(int i) {
			var state = current[i];
			if (state == null) return;
			int gen = generation;
			float from = times[i], to = from + Time.deltaTime * speed * state.speed;
			times[i] = to;
			FireEvents(controller.ClipFor(state.motion), from, to);
			if (gen != generation || destroyed) return;
			if (!Notify(i, state, (b, info) => b.OnStateUpdate(this, info, i))) return;
			var transition = layers[i].anyStateTransitions.FirstOrDefault(t => (t.canTransitionToSelf || t.destinationState != state) && Due(t, state, from, to))
				?? state.transitions.FirstOrDefault(t => Due(t, state, from, to));
			if (transition == null || transition.destinationState == null) return;
			foreach (var c in transition.conditions)
				if (controller.parameters.Any(p => p.name == c.parameter && p.type == AnimatorControllerParameterType.Trigger)) values[c.parameter] = false;
			if (!Notify(i, state, (b, info) => b.OnStateExit(this, info, i))) return;
			current[i] = transition.destinationState;
			times[i] = 0f;
			Notify(i, current[i], (b, info) => b.OnStateEnter(this, info, i));
		}

		/// <summary>
		/// Due when every condition holds and, with an exit time, the state's normalized time has reached it; for a
		/// looping state and an exit time below 1, that point of the current loop has been reached or was passed
		/// this frame. A transition with neither conditions nor exit time is never taken, as in Unity.
		/// </summary>
		bool Due(AnimatorStateTransition t, AnimatorState state, float from, float to) {
			if (!t.hasExitTime && t.conditions.Count == 0) return false;
			if (t.hasExitTime) {
				float length = Length(state);
				float before = length > 0f ? from / length : 0f, now = length > 0f ? to / length : 0f;
				if (now < t.exitTime) return false;
				if (t.exitTime < 1f && Loops(state)) {
					float lastPoint = Mathf.Floor(now - t.exitTime) + t.exitTime;
					if (lastPoint < Mathf.Floor(now) && lastPoint <= before) return false;
				}
			}
			return t.conditions.All(Holds);
		}

		bool Holds(AnimatorCondition c) {
			var p = controller.parameters.FirstOrDefault(x => x.name == c.parameter);
			if (p == null) return false;
			float v = Convert.ToSingle(values.TryGetValue(c.parameter, out var value) ? value : p.defaultValue);
			switch (c.mode) {
				case AnimatorConditionMode.If: return v != 0f;
				case AnimatorConditionMode.IfNot: return v == 0f;
				case AnimatorConditionMode.Greater: return v > c.threshold;
				case AnimatorConditionMode.Less: return v < c.threshold;
				case AnimatorConditionMode.Equals: return v == c.threshold;
				case AnimatorConditionMode.NotEqual: return v != c.threshold;
				default: return false;
			}
		}

		/// <summary>
		/// Sends each event whose time lies in [from, to) of the state's time, in every loop of a looping clip. The
		/// value sent is the one the receiving method takes: float, int, string, the AnimationEvent itself, or
		/// else the object reference; none for a method without a parameter.
		/// </summary>
		void FireEvents(AnimationClip clip, float from, float to) {
			if (clip == null || clip.events.Count == 0 || to <= from) return;
			bool loop = clip.isLooping && clip.length > 0f;
			int firstLoop = loop ? Mathf.FloorToInt(from / clip.length) : 0, lastLoop = loop ? Mathf.FloorToInt(to / clip.length) : 0;
			for (int k = firstLoop; k <= lastLoop; k++)
				foreach (var e in clip.events.ToArray()) {
					float at = k * clip.length + e.time;
					if (at < from || at >= to) continue;
					gameObject.SendMessage(e.functionName, EventValue(e), SendMessageOptions.DontRequireReceiver);
					if (destroyed || !gameObject.activeInHierarchy) return;
				}
		}

		object EventValue(AnimationEvent e) {
			foreach (var mb in GetComponents<MonoBehaviour>()) {
				var m = Engine.FindMethod(mb.GetType(), e.functionName, 1);
				if (m == null) continue;
				var type = m.GetParameters()[0].ParameterType;
				if (type == typeof(float)) return e.floatParameter;
				if (type == typeof(int)) return e.intParameter;
				if (type == typeof(string)) return e.stringParameter;
				if (type == typeof(AnimationEvent)) return e;
				return e.objectReferenceParameter;
			}
			return null;
		}
	}
}
