/*
 * Forwards each analytics call to every registered backend in the order they were registered, so
 * callers talk to one IAnalyticsService while several backends receive the same data. With nothing
 * registered, every call does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sylevik.Analytics
{
	public class AnalyticsServiceManager : MonoBehaviour, IAnalyticsService
	{
		private List<IAnalyticsService> _serviceImpls = new List<IAnalyticsService>();

		public void RegisterServiceImplementation(IAnalyticsService serv)
		{
			// Null is ignored; a service registered twice receives every call twice.
			if (serv != null) _serviceImpls.Add(serv);
		}

	    public void BeginSession()
	    {
			foreach (IAnalyticsService serv in _serviceImpls)
				serv.BeginSession();
	    }

	    public void LogEvent(string name, Dictionary<string, object> parameters = null)
	    {
			foreach (IAnalyticsService serv in _serviceImpls)
				serv.LogEvent(name, parameters);
	    }

	    public void BeginTimedEvent(string name, Dictionary<string, object> parameters = null)
	    {
			foreach (IAnalyticsService serv in _serviceImpls)
				serv.BeginTimedEvent(name, parameters);
	    }

	    public void EndTimedEvent(string name, Dictionary<string, object> parameters = null)
	    {
			foreach (IAnalyticsService serv in _serviceImpls)
				serv.EndTimedEvent(name, parameters);
	    }

	    public void ReportAge(int age)
	    {
			foreach (IAnalyticsService serv in _serviceImpls)
				serv.ReportAge(age);
	    }

	    public void ReportGender(Gender gender)
	    {
			foreach (IAnalyticsService serv in _serviceImpls)
				serv.ReportGender(gender);
	    }
	}
}
