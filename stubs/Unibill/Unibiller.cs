// Stand-in for the Unibill store plugin (Unibiller, PurchasableItem): no store; a purchase ends cancelled unless a test sets it to succeed, and a paid one goes with a receipt to the purchase-complete handler.
public class PurchasableItem
{
	public string Id;
	public string localizedPriceString;
}

public static class Unibiller
{
	public static bool TestSucceedNextPurchase;
	public static event System.Action<PurchasableItem, string> onPurchaseCompleteEvent;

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
			if (paid)
			{
				onPurchaseCompleteEvent?.Invoke(new PurchasableItem { Id = productId }, "receipt-" + System.Guid.NewGuid().ToString("N"));
			}
			else if (PluginManager.Instance != null)
			{
				PluginManager.Instance.onPurchaseFinish("cancel");
			}
		});
	}
}
