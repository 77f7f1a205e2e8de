/*
 * Lets UI events start an analytics session or log a named event through the
 * AnalyticsServiceManager found via Locator.
 */
using UnityEngine;
using Sylevik.Core;

namespace Sylevik.Analytics.Actions
{
	public class AnalyticsActions : MonoBehaviour
	{
		public void StartSession()
		{
			Locator.Get<AnalyticsServiceManager>().BeginSession();
		}

		public void LogEvent(string eventName)
		{
			Locator.Get<AnalyticsServiceManager>().LogEvent(eventName);
		}
	}
}
