using System.Collections.Generic;
using UnityEngine;

namespace Sylevik.UI
{
	/// <summary>
	/// A bag of values for the UI, keyed by name.
	/// </summary>
	public class UIData : Dictionary<string, object>
	{
	}

	/// <summary>
	/// Holds the UIData that a component publishes for the UI bound to it.
	/// </summary>
	public class UIDataSource : MonoBehaviour
	{
		public UIData data { get; set; }
	}
}
