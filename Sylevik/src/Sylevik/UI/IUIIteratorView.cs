namespace Sylevik.UI
{
	/// <summary>
	/// IUIIteratorView defines callback methods for UIListIterator/UIPoolIterator to communicate
	/// events happening in linked derived class implementation. Bindings data is passed through UIIteratorView's
	/// setData.
	/// </summary>
	public interface IUIIteratorView
	{
		/// <summary>
		/// Lets a view release its state before the iterator reuses or removes it.
		/// </summary>
		void Cleanup ();
	}
}
