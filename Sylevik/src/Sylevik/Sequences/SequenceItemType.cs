/*
 * Enumerates the kinds of item a sequence can hold, from actions to waits.
 */
namespace Sylevik.Sequences
{
	public enum SequenceItemType {
		Action,
		TimeWait,
		ConditionWait,
		IntervalUpdate,
		Subsequence,
		AnimationCurveUpdate
	}
}
