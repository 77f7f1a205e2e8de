/*
 * Component that resolves a group by name without creating it, giving null when none exists.
 */
using UnityEngine;

namespace Sylevik.GameItems {
	public class GameItemGroupProxy : MonoBehaviour {
		public string groupName;

		public GameItemGroup itemGroup {
			get { return GameItemGroup.Get(groupName, false); }
		}
	}
}
