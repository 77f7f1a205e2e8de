/*
 * Writes each analytics call to the debug log, serializing parameters to JSON with MiniJSON and
 * printing nothing after the name when they are null. Timed events also go through the base class
 * bookkeeping, so an EndTimedEvent without a matching BeginTimedEvent is logged as an error.
 */
using UnityEngine;
using System.Collections.Generic;
using Sylevik.Debugging;
using Sylevik.ThirdParty.MiniJSON;

namespace Sylevik.Analytics
{
	//Just writes analytics calls to the log
	public class DebugAnalyticsService : AnalyticsServiceBase
	{
		public override void BeginSession()
		{
			Log.Debug("DebugAnalyticsService: BeginSession");
		}
		
		public override void LogEvent(string name, Dictionary<string, object> parameters = null)
		{
			string param = parameters != null ? Json.Serialize(parameters) : string.Empty;
			Log.Debug("DebugAnalyticsService: LogEvent({0}) {1}", name, param);
		}
		
		public override void BeginTimedEvent(string name, Dictionary<string, object> parameters = null)
		{
			string param = parameters != null ? Json.Serialize(parameters) : string.Empty;
			Log.Debug("DebugAnalyticsService: BeginTimedEvent({0}) {1}", name, param);
			
			// Stores the start time that the matching EndTimedEvent reads.
			BeginTimedEventInternal(name, parameters);
		}
		
		public override void EndTimedEvent(string name, Dictionary<string, object> parameters = null)
		{
			// A null result means no BeginTimedEvent was recorded under this name.
			TimedEventData data = EndTimedEventInternal(name, parameters);
			
			if (data != null)
			{
				// Only the parameters passed at end are logged, not the merged set or the computed
				// duration.
				string param = parameters != null ? Json.Serialize(parameters) : string.Empty;
				Log.Debug("DebugAnalyticsService: EndTimedEvent({0}) {1}", name, param);
			}
			else
			{
				Log.Error("DebugAnalyticsService: EndTimedEvent called for an event that wasn't started.");
			}
		}
		
		public override void ReportAge(int age)
		{
			Log.Debug("DebugAnalyticsService: ReportAge({0})", age);
		}
		
		public override void ReportGender(Gender gender)
		{
			Log.Debug("DebugAnalyticsService: ReportGender({0})", gender);
		}		
	}
}
