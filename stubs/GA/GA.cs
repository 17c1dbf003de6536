// Stand-in for the GameAnalytics SDK (GA): sends nothing, keeps the design events it is told.
using System.Collections.Generic;

public static class GA
{
	public static readonly GA_API API = new GA_API();
}

public class GA_API
{
	public readonly GA_Design Design = new GA_Design();
}

public class GA_Design
{
	public readonly List<KeyValuePair<string, float?>> Events = new List<KeyValuePair<string, float?>>();

	public void NewEvent(string eventName)
	{
		Events.Add(new KeyValuePair<string, float?>(eventName, null));
	}

	public void NewEvent(string eventName, float eventValue)
	{
		Events.Add(new KeyValuePair<string, float?>(eventName, eventValue));
	}
}
