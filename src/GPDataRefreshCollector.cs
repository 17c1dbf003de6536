/// <summary>
/// Sends the player's progress to the Google Play games leaderboard when signed in there.
/// </summary>
public class GPDataRefreshCollector
{
	public static GPDataRefreshCollector mInstance = new GPDataRefreshCollector();

	public void CollectGSDataNow()
	{
		if (PluginManager.Instance != null && PluginManager.Instance.isGoogleGameLogin())
		{
			PluginManager.Instance.submitLeaderBoard();
		}
	}

	public void unlockInGameStage(int stage)
	{
		CollectGSDataNow();
	}
}
