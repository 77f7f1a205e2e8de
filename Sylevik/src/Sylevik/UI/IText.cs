/*
 * Declares a text display with a settable string and Unity Color, plus number formatting.
 */
using UnityEngine;

namespace Sylevik.UI
{
	public interface IText {
		string text { get;set; }
		Color color { get;set; }
		string FormatNumber (double num);
	}
}
