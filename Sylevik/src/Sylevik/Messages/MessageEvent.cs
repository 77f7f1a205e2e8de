/*
 * Concrete serializable UnityEvent type, so listeners that take a Message can be set in the Unity
 * inspector.
 */
using UnityEngine.Events;

namespace Sylevik.Messages
{
	[System.Serializable]
	public class MessageEvent : UnityEvent<Message>
	{

	}
}
