/*
 * Checks that the analytics manager passes session, event, timed-event and age calls on to every
 * registered service, and that a service logs an error when a timed event ends without having
 * begun. Results are read from the captured log Lines, where each debug service writes one line
 * per call.
 */
using System.Collections.Generic;
using Sylevik.Analytics;
using UnityEngine;
using Xunit;

public class AnalyticsTests : GameTest
{
	[Fact]
	public void ManagerHandsEveryCallToEachService()
	{
		var manager = new GameObject("Analytics").AddComponent<AnalyticsServiceManager>();
		manager.RegisterServiceImplementation(new DebugAnalyticsService());
		manager.RegisterServiceImplementation(new DebugAnalyticsService());

		manager.BeginSession();
		manager.LogEvent("LumpyChosen", new Dictionary<string, object> { { "characterName", "Red" } });
		manager.BeginTimedEvent("GamePlayed", new Dictionary<string, object> { { "theme", "summer" } });
		manager.EndTimedEvent("GamePlayed", new Dictionary<string, object> { { "searchTime", 12.5f } });
		manager.ReportAge(7);

		// Each service logs five lines, so two services give ten lines and ten over five is 2: the
		// second registration of the same service type is kept, not merged.
		Assert.Equal(2, Lines.Length / 5);
		Assert.Equal(2, System.Array.FindAll(Lines, l => l == "DebugAnalyticsService: LogEvent(LumpyChosen) {\"characterName\":\"Red\"}").Length);
		Assert.Contains("DebugAnalyticsService: BeginTimedEvent(GamePlayed) {\"theme\":\"summer\"}", Lines);
		// The float 12.5f appears as 12.5 in the logged parameter text.
		Assert.Contains("DebugAnalyticsService: EndTimedEvent(GamePlayed) {\"searchTime\":12.5}", Lines);
		Assert.Contains("DebugAnalyticsService: ReportAge(7)", Lines);
	}

	[Fact]
	public void EndingAnUnstartedTimedEventIsAnError()
	{
		var service = new DebugAnalyticsService();
		// A null parameter dictionary is accepted, and the unmatched end is the only thing logged.
		service.EndTimedEvent("Never", null);
		Assert.Equal(new[] { "Error: DebugAnalyticsService: EndTimedEvent called for an event that wasn't started." }, Lines);
	}
}
