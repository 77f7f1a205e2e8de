using System.Collections.Generic;
using UnityEngine;

namespace Sylevik.Messages
{
	/// <summary>
	/// A named board of waiting messages, oldest first. The board is named by its GameObject, so
	/// Locator.Get&lt;MessageBoard&gt;(boardName) finds it in the scene.
	/// </summary>
	public class MessageBoard : MonoBehaviour
	{
		public static event System.Action<Message> onMessagePosted;

		[System.NonSerialized]
		public List<Message> messages = new List<Message>();

		public string boardName { get { return name; } }

		public void Post(Message message)
		{
			message.board = this;
			messages.Add(message);
			if (onMessagePosted != null)
				onMessagePosted(message);
		}

		public void Remove(Message message)
		{
			messages.Remove(message);
		}

		public void Clear()
		{
			messages.Clear();
		}
	}
}
