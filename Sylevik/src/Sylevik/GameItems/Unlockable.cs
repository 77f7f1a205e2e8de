namespace Sylevik.GameItems {
	/// <summary>
	/// A game item that may be locked. Like the count models, an item's own unlock model wins over
	/// the static default; with neither, the item is unlocked.
	/// </summary>
	public class Unlockable : GameItemWrapperBase {

		// decides which items are unlocked
		public interface IUnlockModel {
			bool IsUnlocked(string id);
		}

		public static IUnlockModel defaultUnlockModel = null;

		// override to decide locks separately
		public IUnlockModel unlockModel = null;

		public Unlockable(GameItem item) : base(item) {
		}

		public IUnlockModel currentUnlockModel {
			get {
				if (unlockModel != null)
					return unlockModel;

				return defaultUnlockModel;
			}
		}

		public bool Unlocked() { return Unlocked(currentUnlockModel); }
		/// <summary>
		/// A null model locks nothing.
		/// </summary>
		public bool Unlocked(IUnlockModel model) {
			return model == null || model.IsUnlocked(id);
		}
	}
}
