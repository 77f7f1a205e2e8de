using UnityEngine;
using System.Collections;

namespace Sylevik.Core.Actions {

	/// <summary>
	/// A mechanism for "activating", or showing and hiding, objects one at a time. This can be done asynchronously, 
	/// spreading the work over several Update calls using coroutines.
	/// </summary>
	public class Activator : MonoBehaviour {

		/// <summary>
		/// Invoked when the activation process is complete.
		/// </summary>
		public event OnActivate onActivate = delegate { };
		/// <summary>
		/// Invoked while the process is running and indicates progress (0.0 - 1.0). Available only when running asynchronously.
		/// </summary>
		public event OnProgress onProgress = delegate { };

		/// <summary>
		/// Determines whether the process is run asynchronously.
		/// </summary>
		public bool async;
		/// <summary>
		/// How many seconds to wait after Start before running the process. A time of 0 will cause the process to start on the next Update.
		/// </summary>
		public float delay;
		/// <summary>
		/// Whether to start the process automatically after Start is called.
		/// </summary>
		public bool autoRun = true;
		/// <summary>
		/// Whether to deactivate the target objects as soon as Awake is called. This is useful for hiding the objects immediately and preventing
		/// scripts from seeing them before the process begins.
		/// </summary>
		public bool deactivateOnAwake;
		/// <summary>
		/// The GameObjects that are affected by the process.
		/// </summary>
		public GameObject[] targets;

		/// <summary>
		/// Delegate for activation events.
		/// </summary>
		/// <param name="targets">Targets.</param>
		public delegate void OnActivate(GameObject[] targets);
		/// <summary>
		/// Delegate for progress events.
		/// </summary>
		/// <param name="progress">Progress.</param>
		/// <param name="gameObject">Game object.</param>
		public delegate void OnProgress(float progress, GameObject gameObject);

		void Awake() {
			// Awake runs before any Start, so other scripts' Start never sees the targets active.
			if (this.deactivateOnAwake)
				Deactivate();
		}

		void Start() {
			if (this.autoRun)
				Invoke("Run", this.delay);
		}

		public void Deactivate() {
			foreach(var go in this.targets)
				if (go != null)
					go.SetActive(false);
		}

		public void Run() {
			if (this.async) {
				StartCoroutine(RunAsync());
			} else {
				foreach(var go in this.targets)
					if (go != null)
						go.SetActive(true);	
				
				// In the synchronous path onActivate is raised in the same call as Run.
				this.onActivate(this.targets);
			}
		}

		private IEnumerator RunAsync() {
			// The first frame is skipped, so activation starts on the Update after Run, and
			// onProgress is never raised in the same frame as the call.
			yield return null;
			int total = this.targets.Length;
			int count = 0;
			foreach(var go in this.targets) {
				if (go != null) {
					go.SetActive(true);
					count++;
					// Progress counts null entries in the total but not in count, so with nulls
					// present it never reaches 1.0; with three targets and one null it ends at
					// 2/3.
					this.onProgress((float)count / (float)total, go);
					// Yields only after an activated object, so null entries cost no frame.
					yield return null;
				}
			}
			// Raised after the loop even when targets is empty, one frame after Run.
			this.onActivate(this.targets);
		}
	}
}
