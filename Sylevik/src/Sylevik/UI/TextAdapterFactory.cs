using UnityEngine;
using UnityEngine.UI;

namespace Sylevik.UI
{
	/// <summary>
	/// Hands out IText adapters over the text component found on an owner.
	/// </summary>
	public class TextAdapterFactory
	{
		public IText GetAdapter(Component owner)
		{
			return GetAdapter(owner, null);
		}

		/// <summary>
		/// numberFormat is a .NET number format such as "N0"; null writes numbers plainly.
		/// </summary>
		public IText GetAdapter(Component owner, string numberFormat)
		{
			Text text = owner.GetComponent<Text>();
			if (text == null)
			{
				Debug.LogWarning("No Text component found on " + owner.name, owner);
				return null;
			}
			return new UITextAdapter(text, numberFormat);
		}
	}

	/// <summary>
	/// IText over a UI Text.
	/// </summary>
	public class UITextAdapter : IText
	{
		readonly Text target;
		readonly string numberFormat;

		public UITextAdapter(Text target, string numberFormat)
		{
			this.target = target;
			this.numberFormat = numberFormat;
		}

		public string text { get { return target.text; } set { target.text = value; } }
		public Color color { get { return target.color; } set { target.color = value; } }

		public string FormatNumber(double num)
		{
			return string.IsNullOrEmpty(numberFormat) ? num.ToString() : num.ToString(numberFormat);
		}
	}
}
