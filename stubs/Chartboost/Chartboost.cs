// Stand-in for the Chartboost ads SDK (ChartboostSDK): shows nothing, remembers the last interstitial asked for.
namespace ChartboostSDK
{
	public class CBLocation
	{
		public readonly string Name;

		CBLocation(string name)
		{
			Name = name;
		}

		public static CBLocation locationFromName(string name)
		{
			return new CBLocation(name);
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public static class Chartboost
	{
		public static CBLocation LastInterstitial { get; private set; }

		public static void showInterstitial(CBLocation location)
		{
			LastInterstitial = location;
		}
	}
}
