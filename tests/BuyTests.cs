/*
 * Drives the buy dialog on the map through taps and engine frames, with cloud calls answered by
 * handlers that record each request into m_sent. Each test enters the map with
 * StartWithBuyWindows, installs handlers with PlayServer or Kii.SetHandler, then buys. Buy opens
 * the dialog with a callback that collects bought items into m_bought. The assertions check the
 * dialog's labels, the fields of the last sent request, and the gold and item counts DataManager
 * holds after the answer.
 */
using System.Text.Json;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

public class BuyTests : GameTest
{
	readonly List<JsonOrg.JsonObject> m_sent = new List<JsonOrg.JsonObject>();
	readonly List<DataItem> m_bought = new List<DataItem>();
	UIBuyItem m_buy;
	UIBuyConnect m_connect;
	GameObject m_addBtn, m_connectBtn;

	/// <summary>The game started and on the map, with the buy dialog, the connect popup and the store the map scene holds.</summary>
	void StartWithBuyWindows()
	{
		MapScene.Enter(() => { });
		m_buy = UIBuyItem.Instance;
		m_connect = UIBuyConnect.Instance;
		m_addBtn = UIToolkits.FindChild(m_buy.transform, "AddBtn").gameObject;
		m_connectBtn = UIToolkits.FindChild(m_connect.transform, "OkBtn").gameObject;
	}

	/// <summary>
	/// The buy_item handler stores each request in m_sent before building its reply with buyItem,
	/// so tests read what was sent from the list's last entry.
	/// </summary>
	void PlayServer(Func<JsonOrg.JsonObject, string> buyItem)
	{
		Kii.SetHandler("sync_user_new", SyncTests.Server(m_sent));
		Kii.SetHandler("buy_item", request => { m_sent.Add(request); return buyItem(request); });
	}

	/// <summary>
	/// The dialog opens at one item, so count - 1 taps on AddBtn reach count (two taps for 3). Two
	/// seconds of frames let the answer arrive and the callback run; only non-null items are
	/// collected.
	/// </summary>
	void Buy(string id, int count)
	{
		m_buy.show(DataManager.Instance.getItemById(id), item => { if (item != null) m_bought.Add(item); });
		for (int i = 1; i < count; i++)
			UICamera.Click(m_addBtn);
		UICamera.Click(m_buy.m_buyBtn);
		Run(2);
	}

	/// <summary>
	/// For gold 717, item 1 and num 5 this gives {"firstPlus5":0,"gold":717,"item":1,"num":5}.
	/// </summary>
	static string BuyItemAnswer(int gold, int item, int num) =>
		JsonSerializer.Serialize(new { firstPlus5 = 0, gold, item, num });

	[Fact]
	public void BuyingThreeSendsBuyItemAndAppliesTheServersGoldAndCount()
	{
		StartWithBuyWindows();
		PlayServer(request => BuyItemAnswer(717, 1, 5));
		Buy("ItemPreGame_AddStep", 3);

		// Three items show a total of 60. After the answer, gold is the server's 717 and the item
		// count is the server's 5, not the old count raised by 3.
		Assert.Equal("3", m_buy.m_num.text);
		Assert.Equal("60", m_buy.m_price.text);
		var buy = m_sent.Last();
		Assert.Equal("ItemPreGame_AddStep", buy.GetString("id"));
		Assert.Equal("3", buy.GetString("num"));
		Assert.Equal("2", buy.GetString("own"));
		Assert.Equal(717, DataManager.Instance.Gold);
		Assert.Equal(5, DataManager.Instance.getItemNumber("ItemPreGame_AddStep"));
		Assert.Equal("ItemPreGame_AddStep", Assert.Single(m_bought).m_id);
		Assert.False(m_buy.m_isShow);
		Assert.False(m_connect.m_anchor.activeSelf);
	}

	[Fact]
	public void ItemsAddedAfterOneWasUsedRaiseTheCountByTheirNumber()
	{
		StartWithBuyWindows();
		int had = DataManager.Instance.getItemNumber("ItemPreGame_AddStep");
		DataManager.Instance.addItemNumber("ItemPreGame_AddStep", 3);
		DataManager.Instance.subItemNumber("ItemPreGame_AddStep", 1);
		DataManager.Instance.addItemNumber("ItemPreGame_AddStep", 2);
		// Three added, one used and two added give had + 3 - 1 + 2 = had + 4.
		Assert.Equal(had + 4, DataManager.Instance.getItemNumber("ItemPreGame_AddStep"));
	}

	[Fact]
	public void AfterABoundSignInAndARestartABuySendsTheBoundUser()
	{
		SyncTests.StartGame();
		FacebookStandIn.SignIn("fb_ann", "Ann");
		Kii.SetHandler("sync_user_new", SyncTests.Server(m_sent));
		Kii.SetHandler("get_friends", request => "{\"list\":[]}");
		LoginManager.Instance.manuLogin(string.Empty, null, true);
		Run(3);
		// The quit and restart come between the sign-in and the buy, so the buy runs in a fresh
		// start of the game.
		Engine.SendApplicationQuit();
		SaveTests.Restart();

		StartWithBuyWindows();
		PlayServer(request => BuyItemAnswer(717, 1, 5));
		Buy("ItemPreGame_AddStep", 1);
		Assert.Equal("fb_ann", m_sent.Last().GetString("user"));
		Assert.Single(m_bought);
	}

	[Fact]
	public void TooLittleGoldOpensTheStoreWithoutAServerCall()
	{
		StartWithBuyWindows();
		PlayServer(request => BuyItemAnswer(0, 0, 1));
		// Gold is set to 10 through the anti-cheat save, below the Color Bomb's price. The price
		// therefore turns red and the store opens in place of a request.
		SaveDataInJson.Instance.saveAntiCheat("gold", new AntiCheat(0) { RealValue = 10 });
		Buy("ItemPreGame_AddEatColor", 1);

		Assert.Equal(Color.red, m_buy.m_price.color);
		Assert.True(UIStorePanel.Instance.IsShow);
		Assert.True(UIStorePanel.Instance.m_anchor.activeSelf);
		Assert.False(m_buy.m_isShow);
		Assert.NotNull(GlobalVars.OnCancelFunc);
		Assert.Empty(m_sent);
		Assert.Empty(m_bought);
		Assert.Equal(10, DataManager.Instance.Gold);
	}

	[Fact]
	public void AfterASuccessfulBuyAnOfflineTryShowsNoNetworkAndTheTapReportsFailure()
	{
		StartWithBuyWindows();
		PlayServer(request => BuyItemAnswer(747, 1, 3));
		Buy("ItemPreGame_AddStep", 1);
		Assert.Single(m_bought);
		int calls = m_sent.Count;

		// With no network the second buy sends nothing, so the request count stays at calls.
		Application.internetReachability = NetworkReachability.NotReachable;
		Buy("ItemPreGame_AddStep", 1);
		Assert.Equal(Localization.Get("Failure_Lnternet"), m_connect.m_text.text);
		Assert.Equal("Failure_connect", m_connect.m_icon.spriteName);
		Assert.True(m_connect.m_slash.activeSelf);
		Assert.Equal(calls, m_sent.Count);

		// Tapping OK closes the popup and leaves the buy dialog open. m_bought still holds only
		// the first item, and gold stays 747.
		UICamera.Click(m_connectBtn);
		Run(0.5f);
		Assert.Single(m_bought);
		Assert.True(m_buy.m_isShow);
		Assert.False(m_connect.m_anchor.activeSelf);
		Assert.Equal(747, DataManager.Instance.Gold);
	}

	[Fact]
	public void BuyingAHeartRefillSendsBuyHeartAndAppliesHeartsAndGold()
	{
		StartWithBuyWindows();
		Kii.SetHandler("sync_user_new", SyncTests.Server(m_sent));
		Kii.SetHandler("buy_heart", request =>
		{
			m_sent.Add(request);
			return JsonSerializer.Serialize(new { maxHeart = 1, time = LoginManager.dateToTimeStamp(DateTime.UtcNow), gold = 677, heart = 6 });
		});
		var window = MapScene.Window<UINoMoreHearts>();
		window.ShowWindow();
		// The discount flag is set after ShowWindow and is sent as "true"; the buy clears it
		// again.
		UINoMoreHearts.m_isDiscount = true;
		UICamera.Click(window.mUIObject.transform.Find("BuyBtn").gameObject);
		Run(2);

		Assert.Equal("true", m_sent.Last().GetString("isDiscount"));
		Assert.Equal(6, GlobalVars.HeartCount);
		Assert.Equal(6, GlobalVars.MaxHeartCount);
		Assert.Equal(677, DataManager.Instance.Gold);
		Assert.False(UINoMoreHearts.m_isDiscount);
		Assert.False(window.Visible);
		Assert.False(m_connect.m_anchor.activeSelf);
	}
}
