/*
 * Checks the comparison conditions against fixed values, the parsing of condition names into the
 * two enums, and small helpers: text cleanup, long min and max, and matching the current platform
 * against a device group. The platform is changed through StandIn and set back in a finally block
 * so later tests run on the default one.
 */
using System.Collections.Generic;
using Sylevik.Core;
using UnityEngine;
using Xunit;

public class CoreUtilTests : GameTest
{
	[Fact]
	public void ConditionsCheckAValueAgainstEachComparison()
	{
		var expected = new Dictionary<ConditionType, bool[]> {
			// values 4, 5, 6 against the target 5
			{ ConditionType.Equal, new[] { false, true, false } },
			{ ConditionType.LessThan, new[] { true, false, false } },
			{ ConditionType.GreaterThan, new[] { false, false, true } },
			{ ConditionType.LessThanOrEqual, new[] { true, true, false } },
			{ ConditionType.GreaterThanOrEqual, new[] { false, true, true } },
			{ ConditionType.NotEqual, new[] { true, false, true } },
		};
		foreach (var pair in expected)
		{
			// The checked value sits on the left of the comparison: LessThan with target 5 is true
			// for 4.
			var c = new Condition<int>(pair.Key, 5);
			Assert.Equal(pair.Value, new[] { c.Check(4), c.Check(5), c.Check(6) });
		}

		var ranges = new Dictionary<RangeConditionType, bool[]> {
			// values -1, 0, 5, 10, 11 against the range 0..10
			{ RangeConditionType.Within, new[] { false, false, true, false, false } },
			{ RangeConditionType.WithinInclusive, new[] { false, true, true, true, false } },
			{ RangeConditionType.WithinUpperInclusive, new[] { false, false, true, true, false } },
			{ RangeConditionType.WithinLowerInclusive, new[] { false, true, true, false, false } },
			{ RangeConditionType.Outside, new[] { true, false, false, false, true } },
			{ RangeConditionType.OutsideInclusive, new[] { true, true, false, true, true } },
			{ RangeConditionType.OutsideUpperInclusive, new[] { true, false, false, true, true } },
			{ RangeConditionType.OutsideLowerInclusive, new[] { true, true, false, false, true } },
		};
		foreach (var pair in ranges)
		{
			// Within excludes both ends, each Inclusive form includes the end it names, and each
			// Outside form is the negation of the Within form with the opposite ends: Outside is
			// true exactly where WithinInclusive is false.
			var r = new RangeCondition<float>(pair.Key, 0f, 10f);
			Assert.Equal(pair.Value, new[] { r.Check(-1f), r.Check(0f), r.Check(5f), r.Check(10f), r.Check(11f) });
		}
	}

	[Fact]
	public void UtilParsesConditionNames()
	{
		ConditionType type;
		RangeConditionType range;
		Assert.True(Util.TryParse("GreaterThanOrEqual", out type));
		Assert.Equal(ConditionType.GreaterThanOrEqual, type);
		// A name from the other enum fails to parse; for null the out value is the enum's default,
		// Within.
		Assert.False(Util.TryParse("WithinInclusive", out type));
		Assert.True(Util.TryParse("WithinInclusive", out range));
		Assert.Equal(RangeConditionType.WithinInclusive, range);
		Assert.False(Util.TryParse(null, out range));
		Assert.Equal(RangeConditionType.Within, range);
	}

	[Fact]
	public void CoreUtilitiesGiveTheirResults()
	{
		// The zero-width space, the bell, the tab and the trailing left-to-right mark are removed,
		// while the ordinary space stays.
		Assert.Equal("Hello world", UnicodeUtils.Cleanup("Hel\u200Blo\u0007 wor\tld\u200E"));
		// Extra categories passed in are removed as well, here the decimal digits.
		Assert.Equal("ab", UnicodeUtils.Cleanup("a1b2", System.Globalization.UnicodeCategory.DecimalDigitNumber));
		Assert.Equal(-3L, Util.Min(-3L, 4L));
		Assert.Equal(4L, Util.Max(-3L, 4L));

		var mobile = new DeviceGroup { name = "Mobile", platforms = new List<RuntimePlatform> { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer } };
		// The default test platform is not in the group.
		Assert.False(mobile.MatchesCurrentDevice());
		try
		{
			StandIn.SetPlatform(RuntimePlatform.Android);
			Assert.True(mobile.MatchesCurrentDevice());
		}
		finally
		{
			StandIn.SetPlatform(RuntimePlatform.LinuxPlayer);
		}
	}
}
