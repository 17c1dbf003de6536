/*
 * Holds the game's state in static fields and moves it to and from SaveDataInJson.
 * CapsApplication.Init calls Load after creating the managers Load needs, and CapsApplication
 * saves on pause and on quit. AddHeart and RefreshHeart write the heart count to the save straight
 * away. After Load, each stage array holds one entry per stage, indexed from 0.
 */
using UnityEngine;
using System;

public enum TAppFlow
{
	LoginStart,
	LoginScreen,
	Map,
	Game,
	KreyaStrServer
}

/// <summary>
/// How the locked story stage being played was opened; a cleared value is neither.
/// </summary>
public enum UnlockUseage
{
	item = 1,
	bronze
}

public class UnlockData
{
	public UnlockUseage m_useage;
	public int m_unlockItemNum;

	public void clear()
	{
		m_useage = default(UnlockUseage);
		m_unlockItemNum = 0;
	}
}

/// <summary>
/// The live game state. Load reads it from SaveDataInJson, Save writes it back under the same keys
/// that LoginManager and MapController use.
/// </summary>
public static class GlobalVars
{
	public static int m_VersionNum = 5;

	public static TAppFlow CurAppFlow = TAppFlow.LoginStart;
	public static Language CurLanguage = Language.English;

	/// <summary>
	/// The stage arrays below take this length when the class initializes; Load allocates them
	/// again with the count at that time.
	/// </summary>
	public static int TotalStageCount = 40;
	public static int AvailabeStageCount;
	public static int HeadStagePos;
	public static int LastStage;
	public static int CurStageNum;
	public static StageData CurStageData;
	public static int StarInTotal;
	public static int[] StageStarArray = new int[TotalStageCount];
	public static int[] StageScoreArray = new int[TotalStageCount];
	public static int[] StageFailedArray = new int[TotalStageCount];

	/// <summary>
	/// These hold until Load reads the save.
	/// </summary>
	public static int HeartCount = 5;
	public static int MaxHeartCount = 5;
	public static DateTime GetHeartTime;

	public static PlayerData m_Player = new PlayerData();
	public static bool m_LevelUpFlag;
	public static int m_AvailableSlotNum = 1;

	public static bool PurchaseSuc;
	public static bool PurchaseCancel;
	public static bool PurchaseFailed;
	public static string PurchasingItemName;
	public static int PurchasingItemPrice;
	public static int[] PurchasedItemArray;
	public static Action OnCancelFunc;
	public static Action OnPurchaseFunc;

	public static bool Use3DMap = true;
	public static bool UseSFX = true;
	public static bool DeveloperMode;
	public static bool AlwaysFTUEMode;
	public static bool InMapFTUE;
	public static int StageFTUEFinished;
	public static int FaceBookLogin;
	public static int CloudCollectNum;
	public static int WindMillRotaion;
	public static bool isClearAccount;
	public static int LanchgameNum;
	public static UnlockData m_unlockData = new UnlockData();

	public static string GetDeviceID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static int getUnlockStageCount()
	{
		return SaveDataInJson.Instance.GetInt("unlockStageNum");
	}

	public static void AddHeart(int count)
	{
		HeartCount += count;
		SaveDataInJson.Instance.SetInt("HeartCount", HeartCount);
	}

	/// <summary>
	/// Adds one heart per whole heart interval passed since GetHeartTime, up to MaxHeartCount, and
	/// moves GetHeartTime on by the intervals used up.
	/// </summary>
	public static void RefreshHeart()
	{
		// When the hearts are full, GetHeartTime is not moved.
		if (HeartCount >= MaxHeartCount)
		{
			return;
		}
		int interval = CapsConfig.Instance.GetHeartInterval;
		double passed = (LoginManager.Instance.ServerTime - GetHeartTime).TotalSeconds;
		if (passed < interval)
		{
			return;
		}
		// With the 1800 s interval, 4000 s passed gives count 2: 3 hearts become 5, and
		// GetHeartTime moves on 3600 s, so 400 s carry over toward the next heart. Intervals
		// beyond the cap are used up as well: 4 of 5 hearts and 5400 s passed give 5 hearts and a
		// move of 5400 s.
		int count = (int)(passed / interval);
		HeartCount = Mathf.Min(MaxHeartCount, HeartCount + count);
		GetHeartTime = GetHeartTime.AddSeconds((double)count * interval);
		SaveDataInJson.Instance.SetInt("HeartCount", HeartCount);
		// The time is written with ToString and read back in Load with DateTime.Parse, both in the
		// current culture.
		SaveDataInJson.Instance.SetString("GetHeartTime", GetHeartTime.ToString());
	}

	public static void Load()
	{
		SaveDataInJson save = SaveDataInJson.Instance;
		m_Player = new PlayerData();
		// The "maxHeart" flag set by CapsApplication.addMoney raises the cap to 6.
		MaxHeartCount = save.GetInt("maxHeart") == 0 ? 5 : 6;
		// With no saved count, the player starts with full hearts.
		HeartCount = save.HasKeyInt("HeartCount") ? save.GetInt("HeartCount") : MaxHeartCount;
		if (save.HasKeyInt("GetHeartTime"))
		{
			GetHeartTime = DateTime.Parse(save.GetString("GetHeartTime"));
		}
		AvailabeStageCount = save.GetInt("StageAvailableCount");
		HeadStagePos = save.GetInt("HeadStagePos");
		StageFTUEFinished = save.GetInt("StageFTUEFinished");
		CloudCollectNum = save.GetInt("CollectGoldCloudNum");
		WindMillRotaion = save.GetInt("WindMillRotationSpeed");
		// The launch count goes up by one and is saved on each Load.
		LanchgameNum = save.GetInt("LanchgameNum") + 1;
		save.SetInt("LanchgameNum", LanchgameNum);
		StageStarArray = LoadStageArray("StageStars");
		StageScoreArray = LoadStageArray("StageScores");
		StageFailedArray = LoadStageArray("StageFailed");

		m_Player.m_TotalExp = save.GetInt("PlayerTotalExp");
		save.readAntiCheat("PlayerMoonScrap", m_Player.m_MoonScrap, 0);
		PlayerLvlDataManager.Singleton.CalcPlayerLevel(m_Player.m_TotalExp);
		// This line and the slot count below read m_curLevel after CalcPlayerLevel has run on the
		// total experience.
		m_Player.m_curNeedExp = PlayerLvlDataManager.Singleton.GetLvlDataFromConfig(m_Player.m_curLevel);
		m_LevelUpFlag = false;
		// Level 20 or above gives 3 slots, 10 to 19 gives 2, and below 10 gives 1; level 12 gives
		// 2.
		m_AvailableSlotNum = m_Player.m_curLevel >= 20 ? 3 : (m_Player.m_curLevel >= 10 ? 2 : 1);
	}

	static int[] LoadStageArray(string key)
	{
		int[] saved = SaveDataInJson.Instance.GetIntArray(key, "ArkEncodingIntArrayData", TotalStageCount);
		int[] array = new int[TotalStageCount];
		// Only up to TotalStageCount entries are copied: a save holding 30 leaves stages 31 to 40
		// at zero, and a longer save is cut off.
		Array.Copy(saved, array, Mathf.Min(saved.Length, TotalStageCount));
		return array;
	}

	/// <summary>
	/// LanchgameNum and "maxHeart" are not written here; Load and CapsApplication.addMoney save
	/// them.
	/// </summary>
	public static void Save()
	{
		SaveDataInJson save = SaveDataInJson.Instance;
		save.SetInt("HeartCount", HeartCount);
		save.SetString("GetHeartTime", GetHeartTime.ToString());
		save.SetInt("StageAvailableCount", AvailabeStageCount);
		save.SetInt("HeadStagePos", HeadStagePos);
		save.SetInt("StageFTUEFinished", StageFTUEFinished);
		save.SetInt("CollectGoldCloudNum", CloudCollectNum);
		save.SetInt("WindMillRotationSpeed", WindMillRotaion);
		save.SetInt("PlayerTotalExp", m_Player.m_TotalExp);
		save.saveAntiCheat("PlayerMoonScrap", m_Player.m_MoonScrap);
		save.SetIntArray("StageStars", StageStarArray);
		save.SetIntArray("StageScores", StageScoreArray);
		save.SetIntArray("StageFailed", StageFailedArray);
	}
}
