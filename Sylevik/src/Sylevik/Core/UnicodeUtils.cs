/*
 * Strips characters of chosen Unicode categories from a string, by default control and format
 * characters, so "a\tb" becomes "ab".
 */
using System.Globalization;
using System.Text;

namespace Sylevik.Core {
	public class UnicodeUtils {
		public static string Cleanup(string text) {
			return Cleanup(text, UnicodeCategory.Control, UnicodeCategory.Format);
		}

		public static string Cleanup(string text, params UnicodeCategory[] excludeCategories) {
			// Null comes back as null; an empty category list keeps every character.
			if (text == null) return null;

			var sb = new StringBuilder();
			foreach (char c in text) {
				var category = char.GetUnicodeCategory(c);
				bool shouldExclude = false;
				for (int i = 0; i < excludeCategories.Length; i++) {
					if (category == excludeCategories[i]) {
						shouldExclude = true;
						break;
					}
				}
				if (!shouldExclude)
					sb.Append(c);
			}

			return sb.ToString();
		}
	}
}
