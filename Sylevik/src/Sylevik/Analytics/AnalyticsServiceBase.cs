/*
 * Base for analytics backends in which every IAnalyticsService call does nothing by default, so a
 * subclass overrides only what it supports. Subclasses that time events call
 * BeginTimedEventInternal and later EndTimedEventInternal with the same name; timedEvents holds
 * the open event between the two calls.
 */
using UnityEngine;
using System.Collections.Generic;
using Sylevik.Core.Extensions;

namespace Sylevik.Analytics
{
	public abstract class AnalyticsServiceBase : IAnalyticsService
	{
		protected class TimedEventData
		{
			public string name;
			public Dictionary<string, object> data;
			public float startTime;
			public float duration;
		}
		
		private Dictionary<string, TimedEventData> timedEvents = new Dictionary<string, TimedEventData>();

		public virtual void BeginSession()
		{
			//Nothing
		}

		public virtual void LogEvent(string name, Dictionary<string, object> parameters = null)
		{
			//Nothing
		}

		public virtual void BeginTimedEvent(string name, Dictionary<string, object> parameters = null)
		{
			//Nothing
		}

		public virtual void EndTimedEvent(string name, Dictionary<string, object> parameters = null)
		{
			//Nothing
		}

		public virtual void ReportAge(int age)
		{
			//Nothing
		}

		public virtual void ReportGender(Gender gender)
		{
			//Nothing
		}

		protected void BeginTimedEventInternal(string name, Dictionary<string, object> parameters = null)
		{
			TimedEventData data = new TimedEventData()
			{
				name = name,
				data = parameters,
				startTime = Time.unscaledTime,
				duration = 0f
			};

			// Keyed by name, so beginning the same name twice replaces the first entry and
			// restarts its clock.
			timedEvents[name] = data;
		}

		protected TimedEventData EndTimedEventInternal(string name, Dictionary<string, object> parameters = null)
		{
			TimedEventData data;
			// An unknown name leaves data null, and that null is returned so the caller can tell
			// the event was never begun.
			timedEvents.TryGetValue(name, out data);

			if (data != null)
			{
				// Unscaled time ignores Time.timeScale, e.g. begun at 10 s and ended at 12.5 s
				// gives a duration of 2.5 even while the game is paused.
				data.duration = Time.unscaledTime - data.startTime;

				if (parameters != null)
				{
					// End parameters are used as they are when none were given at begin; otherwise
					// they are combined with the begin parameters through MergeLeft.
					if (data.data == null) data.data = parameters;
					else data.data = data.data.MergeLeft(parameters);
				}
			}

			return data;
		}
	}
}
