/*
 * Runs a state machine on a MonoBehaviour whose states are values of an enum-like T. Awake fills
 * update, fixed update, enter and exit action arrays, indexed by each state's integer value, and
 * runs the starting state's enter action. Setting state runs the old state's exit, stamps the
 * switch time, runs the new state's enter, then notifies onStateChange listeners.
 */
using System;
using UnityEngine;

namespace Sylevik.Core {
	public abstract class StateBehaviour<T> : MonoBehaviour
		where T : struct, IConvertible, IComparable
	{
		public T	_state;

		[NonSerialized]
		public T	lastState;
		[NonSerialized]
		public float lastSwitchTime;

		protected Action[]	_updates;
		protected Action[]	_fixedUpdates;

		protected Action[]	_enters;
		protected Action[]	_exits;

		private static		Action<T> ie;
		/// <summary>
		/// Starts as a no-op so invoking it needs no null check.
		/// </summary>
		private				Action<T> stateChangedInvoker = (a => { });

		public event Action<T> onStateChange {
			add { stateChangedInvoker += value; }
			remove { stateChangedInvoker -= value; }
		}

		public float timeSinceLastSwitch {
			get { return Time.time - lastSwitchTime; }
		}

		public virtual T state {
			get { return _state; }
			set {
				// Assigning the current value again does nothing: no exit, enter or event.
				if (_state.CompareTo(value) != 0)
				{
					OnExit(_state);
					_state			= value;
					lastSwitchTime	= Time.time;
					OnEnter(_state);
					stateChangedInvoker(value);
				}
			}
		}

		protected virtual void Awake() {
			_updates		= StateUtils.GetActionsArray(typeof(T), this, "Update{0}");
			_fixedUpdates	= StateUtils.GetActionsArray(typeof(T), this, "FixedUpdate{0}");
			_enters			= StateUtils.GetActionsArray(typeof(T), this, "On{0}Enter");
			_exits			= StateUtils.GetActionsArray(typeof(T), this, "On{0}Exit");
			lastSwitchTime	= Time.time;

			ExecuteStateFunction(_enters, state);
			stateChangedInvoker(state);
		}
		
		protected virtual void OnEnter(T enteredState) {
			ExecuteStateFunction(_enters, enteredState);
		}

		protected virtual void OnExit(T exitedState) {
			ExecuteStateFunction(_exits, exitedState);
		}

		protected virtual void Update () {
			// Taken before the update action runs, so a switch during that action leaves lastState
			// holding the state the frame started in.
			lastState = state;
			ExecuteStateFunction(_updates, state);
		}

		protected virtual void FixedUpdate () {
			ExecuteStateFunction(_fixedUpdates, state);
		}

		private void ExecuteStateFunction(Action[] actions, T state) {
			int index = Convert.ToInt32(state);
			actions[index]();
		}
	}
}
