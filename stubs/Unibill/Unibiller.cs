// Stand-in for the Unibill store plugin (Unibiller, PurchasableItem): no store; a purchase ends cancelled unless a test sets it to succeed.
public class PurchasableItem
{
	public string Id;
	public string localizedPriceString;
}

public static class Unibiller
{
	public static bool TestSucceedNextPurchase;

	public static void restoreTransactions()
	{
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return null;
	}

	public static void initiatePurchase(string productId)
	{
		UnityEngine.Engine.NextFrame(() =>
		{
			bool paid = TestSucceedNextPurchase;
			TestSucceedNextPurchase = false;
			if (PluginManager.Instance != null)
			{
				PluginManager.Instance.onPurchaseFinish(paid ? productId : "cancel");
			}
		});
	}
}
