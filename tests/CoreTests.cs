/*
 * Checks game rules away from the map: heart refill from the saved heart time, player level from
 * total experience, and gold credited for coin packs. Each test starts the game through SaveTests,
 * then reads GlobalVars, DataManager and saved values.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
	[Fact]
	public void HeartsRefillOnePerIntervalSinceGetHeartTimeUpToTheMaximum()
	{
		SaveTests.Start();
		int interval = CapsConfig.Instance.GetHeartInterval;
		// Two intervals plus 600 s ago: the refill adds 2 hearts (1 to 3) and moves GetHeartTime
		// forward by exactly two intervals, so the 600 s remainder counts toward the next heart.
		DateTime got = DateTime.UtcNow.AddSeconds(-(2 * interval + 600));
		GlobalVars.HeartCount = 1;
		GlobalVars.GetHeartTime = got;

		GlobalVars.RefreshHeart();
		Assert.Equal(3, GlobalVars.HeartCount);
		Assert.Equal(got.AddSeconds(2 * interval), GlobalVars.GetHeartTime);
		Assert.Equal(3, SaveDataInJson.Instance.GetInt("HeartCount"));
		GlobalVars.RefreshHeart();
		Assert.Equal(3, GlobalVars.HeartCount);

		// Ten intervals back would pass the maximum, so the count stops at MaxHeartCount.
		GlobalVars.GetHeartTime = DateTime.UtcNow.AddSeconds(-10 * interval);
		GlobalVars.RefreshHeart();
		Assert.Equal(GlobalVars.MaxHeartCount, GlobalVars.HeartCount);
	}

	[Fact]
	public void PlayerLevelComesFromTotalExperienceAndALevelUpRaisesTheFlag()
	{
		SaveTests.WriteSave(new Hashtable { ["PlayerTotalExp"] = "260" });
		SaveTests.Start();
		Assert.Equal(3, GlobalVars.m_Player.m_curLevel);
		Assert.Equal(200, GlobalVars.m_Player.m_curNeedExp);
		Assert.False(GlobalVars.m_LevelUpFlag);

		Assert.Equal(10, PlayerLvlDataManager.Singleton.CalcPlayerLevel(260));
		Assert.False(GlobalVars.m_LevelUpFlag);
		Assert.Equal(0, PlayerLvlDataManager.Singleton.CalcPlayerLevel(450));
		Assert.Equal(4, GlobalVars.m_Player.m_curLevel);
		Assert.True(GlobalVars.m_LevelUpFlag);

		LevelsExpSPConfig row = LevelsExpSPConfig.GetConfig(10);
		Assert.Equal(40, row.exp);
		Assert.Equal(new[] { 2, 3, 5 }, row.moonScrapFields);
		Assert.Null(LevelsExpSPConfig.GetConfig(41));
	}

	[Fact]
	public void BuyingACoinPackCreditsItsGoldDoubledOnTheFirstCharge()
	{
		SaveTests.Start();
		CapsApplication app = CapsAppLaugher.Instance.mApp;
		app.addMoney("coins_330", true, false);
		// The first charge doubles coins_330 to 660 on top of the starting 150. A second pack adds
		// its plain 60, giving 870.
		Assert.Equal(150 + 660, DataManager.Instance.Gold);
		Assert.Equal(499, SaveDataInJson.Instance.GetInt("PurchaseInTotal"));
		Assert.True(GlobalVars.PurchaseSuc);
		app.addMoney("coins_60", true, false);
		Assert.Equal(870, DataManager.Instance.Gold);
		Assert.Equal(598, SaveDataInJson.Instance.GetInt("PurchaseInTotal"));

		LoginManager.Instance.IsInSyncUser = true;
		// During a user sync the credit is not applied. After a restart, restoreIap adds the held
		// 60 once although it is called twice: 870 + 60 = 930.
		app.addMoney("coins_60", false, true);
		Assert.Equal(870, DataManager.Instance.Gold);
		LoginManager.Instance.IsInSyncUser = false;
		SaveTests.Restart();
		SaveTests.Start();
		SaveDataInJson.Instance.restoreIap();
		SaveDataInJson.Instance.restoreIap();
		Assert.Equal(930, DataManager.Instance.Gold);
	}
}
