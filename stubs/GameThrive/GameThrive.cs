// Stand-in for the GameThrive push notification SDK: sends nothing, keeps its app id, handler and tags.
using System.Collections.Generic;

public static class GameThrive
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
	public static string AppId { get; private set; }
	public static NotificationReceived Handler { get; private set; }

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
	{
		AppId = appId;
		Handler = inNotificationDelegate;
	}

	public static void SendTag(string tagName, string tagValue)
	{
		Tags[tagName] = tagValue;
	}
}
