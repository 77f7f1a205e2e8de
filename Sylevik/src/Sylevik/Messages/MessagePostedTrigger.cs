/*
 * Forwards messages posted to any MessageBoard into an inspector event, either all of them or only
 * those from a board with a matching name.
 */
using UnityEngine;
using Sylevik.Messages;

namespace Sylevik.Messages
{
	public class MessagePostedTrigger : MonoBehaviour
	{
		public string boardName;
		public MessageEvent onMessagePosted;

		void OnEnable()
		{
			// Subscribed only while enabled and removed in OnDisable, because the static event is
			// shared by all boards and outlives this component.
			MessageBoard.onMessagePosted += MessagePosted;
		}

		void OnDisable()
		{
			MessageBoard.onMessagePosted -= MessagePosted;
		}

		public virtual void MessagePosted(Message message)
		{
			// An empty boardName accepts messages from every board.
			if (string.IsNullOrEmpty(boardName) || message.boardName.Equals(boardName))
				onMessagePosted.Invoke(message);
		}
	}
}
