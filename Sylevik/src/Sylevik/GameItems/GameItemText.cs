/*
 * Writes one property of the item into a text component through an IText adapter: its id, a string
 * attribute, its count, or count over max; a missing item clears the text.
 */
using Sylevik.UI;
using Sylevik.Core;
using UnityEngine;

namespace Sylevik.GameItems {
	public class GameItemText : GameItemListener {
		public enum DataType {
			ID,
			Title,
			Icon,
			Description,
			Count,
			CountOutOfMax,
			Custom
		}

		public DataType type;
		public string customAttr;
		public string numberFormat;

		protected IText text;

		protected override void OnEnable() {
			// The adapter must exist before base.OnEnable, which calls OnChange straight away and
			// writes to text.
			text = Locator.Get<TextAdapterFactory>().GetAdapter(this, numberFormat);
			base.OnEnable();
		}

		public override void OnChange() {
			if (item == null) {
				text.text = string.Empty;
				return;
			}

			switch (type) {
			// Unknown values fall through to showing the id.
			default:
			case DataType.ID:
				text.text = item.id;
				break;
			case DataType.Title:
				// Attributes are read with as string, so a non-string value shows as null.
				text.text = item["title"] as string;
				break;
			case DataType.Icon:
				text.text = item["icon"] as string;
				break;
			case DataType.Description:
				text.text = item["description"] as string;
				break;
			case DataType.Count:
				text.text = text.FormatNumber(item.Count());
				break;
			case DataType.CountOutOfMax:
				// Example: count 3 and max 10 show "3/10", each number passed through the
				// adapter's formatting.
				text.text = text.FormatNumber(item.Count()) + "/" + text.FormatNumber(item.MaxCount());
				break;
			case DataType.Custom:
				text.text = item[customAttr] as string;
				break;
			}
		}
	}
}
