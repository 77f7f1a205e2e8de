/*
 * A typed message with optional data that can sit on a board; Use marks it handled and, when it
 * has a board, asks that board to remove it.
 */
namespace Sylevik.Messages
{
	public class Message
	{
		public string type;
		public object data;

		public bool used;

		public MessageBoard board;
		/// <summary>
		/// Null while the message belongs to no board.
		/// </summary>
		public string boardName { get { return (board != null ? board.boardName : null); } }

		public Message(string type)
		{
			this.type = type;
			this.data = null;
		}

		public Message(string type, object data)
		{
			this.type = type;
			this.data = data;
		}

		public void Use()
		{
			used = true;
			if (board != null)
				board.Remove(this);
		}
	}
}
