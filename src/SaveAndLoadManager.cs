/// <summary>
/// Writes the save after the server changed the gold, and passes the change on to Google Play.
/// </summary>
public class SaveAndLoadManager
{
	public static SaveAndLoadManager mInstance = new SaveAndLoadManager();

	public void CollectGold(int num)
	{
		SaveDataInJson.Instance.SaveFile("ArkEncodingData");
		GPDataRefreshCollector.mInstance.CollectGSDataNow();
	}
}
