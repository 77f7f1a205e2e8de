/*
 * Enumerates stored value kinds; None comes first, so it is the enum's default.
 */
namespace Sylevik.ScoreKeeper {
	public enum ValueType {
		None,
		Int,
		Long,
		Float,
		Double,
		Bool,
		String,
		ObjectiveGroup
	}
}
