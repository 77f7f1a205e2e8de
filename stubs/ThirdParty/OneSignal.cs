// Stand-in for the OneSignal push-notification SDK: it keeps the handler the game passes to Init and
// contacts no server, so no notification ever arrives.
using System.Collections.Generic;

public static class OneSignal {
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public static string appId { get; private set; }
	public static NotificationReceived handler { get; private set; }

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate) {
		OneSignal.appId = appId;
		handler = inNotificationDelegate;
	}
}
