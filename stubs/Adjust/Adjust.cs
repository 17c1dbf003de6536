// Stand-in for the Adjust attribution SDK (Adjust, com.adjust.sdk.AdjustUtil): sends nothing, keeps the events it is told.
using System.Collections.Generic;
using com.adjust.sdk;

namespace com.adjust.sdk
{
	public static class AdjustUtil
	{
		public enum AdjustEnvironment
		{
			Sandbox,
			Production
		}
	}
}

public class Adjust : UnityEngine.MonoBehaviour
{
	public AdjustUtil.AdjustEnvironment environment;

	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();
	public static double RevenueInCents;

	public static void trackEvent(string eventToken, Dictionary<string, string> parameters)
	{
		TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventToken, parameters));
	}

	public static void trackRevenue(double cents, string eventToken, Dictionary<string, string> parameters)
	{
		RevenueInCents += cents;
		trackEvent(eventToken, parameters);
	}
}
