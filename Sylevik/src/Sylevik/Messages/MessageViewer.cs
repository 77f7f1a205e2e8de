using UnityEngine;
using UnityEngine.Events;
using Sylevik.Core;
using System.Collections;

namespace Sylevik.Messages {
	/// <summary>
	/// Plays queued messages from one named board, one view at a time; onStart fires when a run
	/// begins and onFinish when the board empties.
	/// </summary>
	public class MessageViewer : MonoBehaviour {
		public string boardName;
		public bool autoPlay = true;
		public MessageView[] views, viewPrefabs;
		public float messageDelay;

		public UnityEvent
			onStart,
			onFinish;

		protected MessageView currentView;
		protected int index = -1;
		
		public MessageBoard board {
			get { return Locator.Get<MessageBoard>(boardName); }
		}
		
		public Message currentMessage {
			get { return (currentView != null) ? currentView.message : null; }
		}
		
		public bool showing {
			get { return currentView != null; }
		}

		public bool running {
			get; protected set;
		}

		void OnEnable() {
			MessageBoard.onMessagePosted += OnMessagePosted;
			
			if (currentView != null) {
				currentView.onHide.AddListener(MessageHidden);
			}
		}
		
		void OnDisable() {
			MessageBoard.onMessagePosted -= OnMessagePosted;
			
			if (currentView != null) {
				currentView.onHide.RemoveListener(MessageHidden);
			}
		}
		
		/// <summary>
		/// Only an idle viewer in autoPlay starts on a post; while a message is showing, the next
		/// one waits for MessageHidden.
		/// </summary>
		public void OnMessagePosted(Message message) {
			if (message.boardName.Equals(boardName) && !showing && autoPlay) {
				ShowNextMessage();
			}
		}
		
		/// <summary>
		/// An empty board at this point ends the current run, but never starts one; the message is
		/// marked used only after its show has been scheduled.
		/// </summary>
		public void ShowNextMessage() {
			if (!running) {
				if (board.messages.Count == 0) {
					return;
				} else {
					running = true;
					onStart.Invoke();
				}
			}
		
			if (showing) {
				// Taken off first, so the hide does not advance the queue a second time.
				currentView.onHide.RemoveListener(MessageHidden);
				HideMessage();
				currentView = null;
			}
			
			if (running && board.messages.Count == 0) {
				running = false;
				onFinish.Invoke();
			} else {
				Message message = board.messages[0];
				ShowMessage(message, messageDelay);
				message.Use();
			}
		}
		
		
		
		public void ShowMessage(Message message) {
			ShowMessage(message, 0f);
		}
		
		public void ShowMessage(Message message, float delay) {
			StartCoroutine(ShowMessageCoroutine(message, delay));
		}

		/// <summary>
		/// The view is picked and bound at once, but the hide listener is added only after the
		/// delay, so a hide during the wait does not advance the queue.
		/// </summary>
		public IEnumerator ShowMessageCoroutine(Message message, float delay) {
			currentView = GetMessageView(message);
			
			if (currentView != null) {
				currentView.message = message;
				
				yield return new WaitForSeconds(delay);
				
				// A view shown again while still showing keeps a single listener.
				currentView.onHide.RemoveListener(MessageHidden);
				currentView.onHide.AddListener(MessageHidden);
				currentView.Show();
			} else {
				Debug.LogWarning("Could not find a MessageView object for message: " + message);
				
				if (autoPlay) {
					// Deferred by a frame so a board full of unhandled messages is not walked
					// recursively inside this coroutine.
					Invoke("ShowNextMessage", 0f);
				}
			}
		}
		
		public void HideMessage() {
			// Also cancels a message still waiting out its delay. A shown message hides through
			// its view, so its hide advances the queue like any other.
			StopAllCoroutines();
			if (currentView != null) {
				currentView.Hide();
			}
		}
		
		public void ClearMessages() {
			board.Clear();
			HideMessage();
		}
		
		/// <summary>
		/// Hide events from views other than the current one are ignored. The listener comes off
		/// with each hide, so a reused view holds it once.
		/// </summary>
		private void MessageHidden(MessageView view) {
			view.onHide.RemoveListener(MessageHidden);
			if (view == currentView) {
				currentView = null;
				
				if (autoPlay) {
					ShowNextMessage();
				}
			}
		}
		
		/// <summary>
		/// Active scene views are tried first in array order; a prefab instance is made only when
		/// none of them can handle the message.
		/// </summary>
		public MessageView GetMessageView(Message message) {
			foreach (MessageView view in views) {
				if (view.gameObject.activeInHierarchy && view.CanHandle(message)) {
					return view;
				}
			}
			
			var prefab = GetMessageViewPrefab(message);
			if (prefab != null) {
				var instance = Instantiate(prefab);
				instance.transform.parent = transform;
				return instance.GetComponent<MessageView>();
			}
			
			return null;
		}
		
		public GameObject GetMessageViewPrefab(Message message) {
			Debug.Log("Looking for MessageView prefab to handle: " + message);
			foreach (MessageView view in viewPrefabs) {
				if (view.CanHandle(message)) {
					return view.gameObject;
				}
			}
			return null;
		}
	}
}
