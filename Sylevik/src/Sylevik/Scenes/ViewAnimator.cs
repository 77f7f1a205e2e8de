/*
 * Plays Animator triggers for the enclosing View's show and hide phases, scaling the animator's
 * speed so animations authored to last unitDuration seconds fit the view's transition duration.
 */
using UnityEngine;
using Sylevik.Core;
using Sylevik.Core.Extensions;
using UnityEngine.Events;

namespace Sylevik.Scenes {
	public class ViewAnimator : MonoBehaviour {
		/// <summary>
		/// Both properties look up components on each access, so the View used is the nearest one
		/// above at that moment.
		/// </summary>
		public View view { get { return GetComponentInParent<View>(); } }
		public Animator animator { get { return GetComponent<Animator>(); } }

		public float unitDuration = 1f;
		public string willShowTrigger = "Show";
		public string didShowTrigger = "DidShow";
		public string willHideTrigger = "Hide";
		public string didHideTrigger = "DidHide";
		
		void OnEnable() {
			view.onWillShow.AddListener(OnWillShow);
			view.onDidShow.AddListener(OnDidShow);
			view.onWillHide.AddListener(OnWillHide);
			view.onDidHide.AddListener(OnDidHide);
		}
		
		void OnDisable() {
			if (view != null) {
				view.onWillShow.RemoveListener(OnWillShow);
				view.onDidShow.RemoveListener(OnDidShow);
				view.onWillHide.RemoveListener(OnWillHide);
				view.onDidHide.RemoveListener(OnDidHide);
			}
		}

		private void OnWillShow(float duration) {
			animator.SetTrigger(willShowTrigger);
			// Speed is unitDuration over duration: a 1 second clip in a 0.5 second transition
			// plays at 2x.
			animator.speed = unitDuration / duration;
		}
		
		private void OnDidShow() {
			animator.SetTrigger(didShowTrigger);
			// Resets to normal speed after the transition, so later states play as authored.
			animator.speed = 1f;
		}

		private void OnWillHide(float duration) {
			animator.SetTrigger(willHideTrigger);
			animator.speed = unitDuration / duration;
		}
		
		private void OnDidHide() {
			animator.SetTrigger(didHideTrigger);
			animator.speed = 1f;
		}
	}
}
