/*
 * Decides whether an item id passes an optional id regex and an optional group regex, where the
 * group test passes when any group holding the id, "all" included, matches. Both regexes are built
 * lazily and rebuilt only when their pattern string changes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sylevik.GameItems {

	[Serializable]
	public class GameItemFilter {
		public string groupPattern;
		public string idPattern;

		public GameItemFilter() { }

		public GameItemFilter(string groupPattern, string idPattern) {
			this.groupPattern = groupPattern;
			this.idPattern = idPattern;
		}

		public static bool IsMatch(string id, string groupPattern, string idPattern) {
			GameItemFilter filter = new GameItemFilter(groupPattern, idPattern);
			return filter.IsMatch(id);
		}

		private string _lastGroupPattern;
		private Regex _groupRegex;
		/// <summary>
		/// Compares against the pattern last compiled, so editing groupPattern takes effect on the
		/// next access without compiling on every call.
		/// </summary>
		public Regex groupRegex {
			get {
				if (_lastGroupPattern != groupPattern) {
					_groupRegex = new Regex(groupPattern);
					_lastGroupPattern = groupPattern;
				}
				return _groupRegex;
			}
		}

		private string _lastIdPattern;
		private Regex _idRegex;
		public Regex idRegex {
			get {
				if (_lastIdPattern != idPattern) {
					_idRegex = new Regex(idPattern);
					_lastIdPattern = idPattern;
				}
				return _idRegex;
			}
		}

		public bool IsGroupMatch(GameItemGroup grp) {
			return IsGroupMatch(grp.name);
		}

		public bool IsGroupMatch(string grpName) {
			return groupRegex.IsMatch(grpName);
		}

		public bool IsItemMatch(GameItem item) {
			return IsItemMatch(item.id);
		}

		public bool IsItemMatch(string id) {
			return idRegex.IsMatch(id);
		}

		public bool IsMatch(GameItem item) {
			return IsMatch(item.id);
		}

		/// <summary>
		/// An empty id pattern accepts any id and an empty group pattern skips the group test.
		/// Example: with groupPattern "^weapons$", an id held by "all" and "weapons" passes, one
		/// held only by "all" fails.
		/// </summary>
		public bool IsMatch(string id) {
			if (!string.IsNullOrEmpty(idPattern))
				if (!IsItemMatch(id)) return false;

			if (string.IsNullOrEmpty(groupPattern))
				return true;

			string[] groups = GameItemGroup.GroupsContainingItem(id);
			for (int i=0; i<groups.Length; i++) {
				if (groupRegex.IsMatch(groups[i]))
					return true;
			}

			return false;
		}

		public GameItem[] Filter(GameItem[] items) {
			return items.Where(IsMatch).ToArray();
		}
	}
}
