using UnityEngine;

/// <summary>
/// Created and driven by CapsAppLaugher: builds the managers the rest reaches through their
/// singletons, runs the timers and windows each frame and saves when the game pauses or quits.
/// </summary>
public class CapsApplication
{
	public static CapsApplication Singleton { get; private set; }

	public MonoBehaviour mCoroutineStarter;
	public float Factor3D = 1f;

	public bool Blured { get; private set; }

	public void Init()
	{
		Singleton = this;
		new UIWindowManager();
		new LoginManager(mCoroutineStarter);
		new SkillManager();
		new PlayerLvlDataManager();
		new ArchivementManager();
		GlobalVars.Load();
		SkillManager.Singleton.LoadCurSkillSlot();
	}

	public void Update()
	{
		Timer.Update();
		UIWindowManager.Singleton.OnUpdate();
	}

	public void FixedUpdate()
	{
	}

	public void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			Save();
		}
	}

	public void OnApplicationQuit()
	{
		Save();
	}

	void Save()
	{
		GlobalVars.Save();
		SkillManager.Singleton.SaveCurSkillsData();
		ArchivementManager.Singleton.Save();
	}

	public void onChangeScene()
	{
		if (Application.loadedLevelName == "main")
		{
			GlobalVars.CurAppFlow = TAppFlow.Map;
		}
		else if (Application.loadedLevelName == "game")
		{
			GlobalVars.CurAppFlow = TAppFlow.Game;
		}
		Blured = false;
	}

	public void BlurGameArea(bool blur)
	{
		Blured = blur;
	}

	/// <summary>
	/// Credits a bought store item: its gold (doubled on the first charge), and the sixth heart
	/// for a max-heart item. With waitForSync, during a sync with the server the item is only kept
	/// and SaveDataInJson.restoreIap credits it afterwards.
	/// </summary>
	public void addMoney(string productId, bool isPurchase, bool waitForSync)
	{
		DataItem item = DataManager.Instance.getItemFromIap(productId);
		SaveDataInJson save = SaveDataInJson.Instance;
		if (waitForSync && LoginManager.Instance.IsInSyncUser)
		{
			save.addPurchaseIap(productId);
		}
		else
		{
			int gold = item.m_coinPriceSafe.RealValue;
			if (save.GetInt("firstCharge") == 0)
			{
				gold *= 2;
				save.SetInt("firstCharge", 1);
			}
			DataManager.Instance.addGold(gold);
			DataManager.Instance.addLocalGold(gold);
			if (DataManager.Instance.isMaxHeartItem(productId))
			{
				save.SetInt("maxHeart", 1);
				GlobalVars.MaxHeartCount = 6;
			}
			if (GlobalVars.OnPurchaseFunc != null)
			{
				GlobalVars.OnPurchaseFunc();
			}
		}
		if (isPurchase)
		{
			save.SetInt("PurchaseInTotal", save.GetInt("PurchaseInTotal") + item.m_storePrice);
			GlobalVars.PurchaseSuc = true;
		}
		save.SaveFile("ArkEncodingData");
	}
}
