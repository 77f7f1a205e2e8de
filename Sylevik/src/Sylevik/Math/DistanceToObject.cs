/*
 * Every updateInterval seconds, measures the distance from this object to a GameObject looked up
 * by name through Core.Locator. It fires onCloseChange with the new state whenever the result
 * crosses closeDistance. SparseUpdate is started by InvokeRepeating in OnEnable and stopped in
 * OnDisable.
 */
using UnityEngine;
using System.Linq;

namespace Sylevik.Math {
/* Calculates the distances from one gameobject to a target identified with
 * a string. 
 */
public class DistanceToObject : MonoBehaviour {
	public string targetName;
	public Core.Events.BoolEvent onCloseChange;
	private bool _isClose = false;

	public float closeDistance = 5.0f;
	public float updateInterval = 1.0f; // will do updates in a sparse manner

	public GameObject targetObject {
		get {
			// Looked up again on every access, so distance performs the lookup twice.
			return Core.Locator.Get<GameObject>(targetName);
		}
	}

	public float distance {
		get {
			if (targetObject != null) {
				return (this.transform.position - targetObject.transform.position).magnitude;
			} else {
				// A missing target counts as infinitely far, so it is never close.
				return float.PositiveInfinity;
			}
		}
	}

	public bool isClose {
		get {
			return _isClose;
		}
		set {
			// Fires only on a change of state, not on every poll.
			if (_isClose != value) {
				_isClose = value;
				onCloseChange.Invoke(_isClose);
			}
		}
	}

	protected virtual void OnEnable() {
		// updateInterval is read here, so a later change takes effect only on the next enable.
		InvokeRepeating("SparseUpdate", 0.0f, updateInterval);
		// Sends the current state on enable so listeners agree with it before any change occurs.
		onCloseChange.Invoke(isClose);
	}

	protected virtual void OnDisable() {
		CancelInvoke("SparseUpdate");
	}

	protected virtual void SparseUpdate() {
		// Equal counts as close: a distance of 5.0 with closeDistance 5.0 gives true.
		isClose = distance <= closeDistance;
	}
}

}
