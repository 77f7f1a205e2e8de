/*
 * Component that displays a Message: Show and Hide each run an overridable hook first, then raise
 * the matching inspector event with this view.
 */
using UnityEngine.Events;
using Sylevik.Core;

namespace Sylevik.Messages
{
	[System.Serializable]
	public class MessageViewEvent : UnityEvent<MessageView>
	{
	}

	public class MessageView : MethodTriggerBase
	{
		public Message message { get; set; }

		public MessageViewEvent onShow;
		public MessageViewEvent onHide;

		/// <summary>
		/// Accepts every message unless a subclass overrides it.
		/// </summary>
		public virtual bool CanHandle(Message message)
		{
			return true;
		}

		public void Show()
		{
			OnShow();
			onShow.Invoke(this);
		}

		protected virtual void OnShow() {}

		[UnityEngine.ContextMenu("Hide")]
		public void Hide()
		{
			OnHide();
			onHide.Invoke(this);
		}

		protected virtual void OnHide() {}
	}
}
