using System.Collections.Generic;

namespace Sylevik.Analytics
{
	/// Defines a common interface among various analytics services.
	/// Service should be free standing; it should not reference scene objects or
	/// UI elements. Specific analytics services can be built for various contexts
	/// and broadcast events natively on objects or through proxies.
	public interface IAnalyticsService {
		void BeginSession();
		/// <summary>
		/// parameters is optional and defaults to null for events with no extra data.
		/// </summary>
		void LogEvent(string name, Dictionary<string, object> parameters = null);
		void BeginTimedEvent(string name, Dictionary<string, object> parameters = null);
		/// <summary>
		/// Name and parameters are passed the same way as to BeginTimedEvent.
		/// </summary>
		void EndTimedEvent(string name, Dictionary<string, object> parameters = null);
		void ReportGender(Gender gender);
		void ReportAge(int age);
	}
}
