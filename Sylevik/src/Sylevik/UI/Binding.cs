using System;

namespace Sylevik.UI {
	/// <summary>
	/// Binding defines data Binding objects used by IUIIteratorView to support binding
	/// dynamic data to properties by binding/annotation.
	/// </summary>
	[Serializable]
	public struct Binding {
		/// <summary>
		/// Name of the property to perform data Binding on.
		/// </summary>
		public string propertyName;

		/// <summary>
		/// Key name of the data to bind to propertyName.
		/// </summary>
		public string dataKey;
	}
}
