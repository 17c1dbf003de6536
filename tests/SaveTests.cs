/*
 * Checks that SaveDataInJson keeps its data across simulated restarts, that a save from another
 * device is wiped and restarts with the start gold from Const, and that old saves are upgraded to
 * version 5. Start builds the global object and runs one frame so the save loads. Restart resets
 * the run but keeps the data folder, so a test calls Restart and then Start. WriteSave plants an
 * encrypted save in PlayerPrefs before the first start, and Counter reads back a value stored as
 * AntiCheat.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	internal static SaveDataInJson Save => SaveDataInJson.Instance;

	internal static void Start()
	{
		Program.BuildGlobalObject();
		Engine.Frame(0.1f);
	}

	/// <summary>
	/// Constructing it gives Restart a fresh GameTest run.
	/// </summary>
	class NewRun : GameTest { }

	/// <summary>The program ends: statics and engine as at start, the same data folder. Start() runs it again.</summary>
	internal static void Restart()
	{
		// Read before the reset and written back after it, so the new run opens the same data
		// folder.
		string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		new NewRun();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
	}

	internal static void WriteSave(Hashtable ht)
	{
		PlayerPrefs.SetString("ArkEncodingData", SaveDataInJson.encryptByte(JSON.JsonEncode(ht)));
		PlayerPrefs.Save();
	}

	static int Counter(string key)
	{
		var ac = new AntiCheat(0);
		Save.readAntiCheat(key, ac);
		return ac.RealValue;
	}

	[Fact]
	public void ValuesAntiCheatAndIntArraysSurviveSaveFileAndAFreshLoad()
	{
		Start();
		Save.SetInt("HeadStagePos", 7);
		Save.SetFloat("volume", 0.25f);
		Save.SetString("user_name", "anna");
		Save.saveAntiCheat("PlayerMoonScrap", new AntiCheat(0) { RealValue = 1234 });
		Save.SetIntArray("StageStars", new[] { 3, 0, 2 });
		Save.SaveFile("ArkEncodingData");
		Save.SaveFile("ArkEncodingIntArrayData");

		string stored = PlayerPrefs.GetString("ArkEncodingData");
		// The backup file holds exactly the string stored in PlayerPrefs.
		Assert.Equal(stored, File.ReadAllText(Path.Combine(Application.persistentDataPath, "BloomBlastDataBakInt.dat")));
		// The stored text does not hold plain values even once base64-decoded, while decryptString
		// gives back the JSON.
		Assert.DoesNotContain("anna", Encoding.UTF8.GetString(Convert.FromBase64String(stored)));
		Assert.Contains("\"anna\"", SaveDataInJson.decryptString(stored));

		Restart();
		Start();
		Assert.Equal(7, Save.GetInt("HeadStagePos"));
		Assert.Equal(0.25f, Save.GetFloat("volume"));
		Assert.Equal("anna", Save.GetString("user_name"));
		Assert.Equal(1234, Counter("PlayerMoonScrap"));
		// The saved three values come back even though 40 is asked for; a missing array comes back
		// as zeros of the requested length.
		Assert.Equal(new[] { 3, 0, 2 }, Save.GetIntArray("StageStars", "ArkEncodingIntArrayData", 40));
		Assert.Equal(new int[4], Save.GetIntArray("StageScores", "ArkEncodingIntArrayData", 4));
	}

	[Fact]
	public void ASaveFromAnotherDeviceIsWipedAndStartsWithTheGoldOfConst()
	{
		Start();
		Assert.Equal(DataManager.Instance.m_const.m_startMoney, DataManager.Instance.Gold);
		Assert.Equal(GlobalVars.GetDeviceID(), Save.GetString("DeviceID"));
		Save.SetInt("HeartCount", 2);
		Save.SetString("DeviceID", "another-device");
		Save.SaveFile("ArkEncodingData");

		Restart();
		// The start money is changed only after the restart, so the wiped save must pick up 77.
		Resources.Load<Const>("Const").m_startMoney = 77;
		Start();
		Assert.False(Save.HasKeyInt("HeartCount"));
		Assert.Equal(77, DataManager.Instance.Gold);
		// Two more quits and restarts keep 77, so the wipe does not repeat.
		for (int i = 0; i < 2; i++)
		{
			Engine.SendApplicationQuit();
			Restart();
			Start();
			Assert.Equal(77, DataManager.Instance.Gold);
		}
	}

	[Fact]
	public void AnOldSaveMovesThroughVersions1_2And5()
	{
		// A gold balance under this key moves into Gold, and the key is removed.
		PlayerPrefs.SetInt("com.outlinegames.unibill.currencies.gold.balance", 75);
		WriteSave(new Hashtable
		{
			["item_ItemPreGame_AddStep"] = "3",
			["itemc_ItemPreGame_AddStep"] = new AntiCheat(0) { RealValue = 2 }.toList(),
			["PlayerMoonScrap"] = "12"
		});
		Start();

		Assert.Equal(75, DataManager.Instance.Gold);
		Assert.False(PlayerPrefs.HasKey("com.outlinegames.unibill.currencies.gold.balance"));
		Assert.Equal(GlobalVars.GetDeviceID(), Save.GetString("DeviceID"));
		// The plain item count 3 and the AntiCheat count 2 merge into 5, and the itemc key is
		// dropped.
		Assert.Equal(5, Counter("item_ItemPreGame_AddStep"));
		Assert.False(Save.HasKeyInt("itemc_ItemPreGame_AddStep"));
		Assert.Equal(12, Counter("PlayerMoonScrap"));
		Assert.Equal(12, GlobalVars.m_Player.m_MoonScrap.RealValue);
		Assert.Equal(5, Save.GetInt("CurrentVersion"));
	}

	[Fact]
	public void AnotherDevicesSaveWipedByTheVersion2StepStillLoadsOnTheNextStart()
	{
		// A version 1 save from another device: the version 2 step wipes it, yet the next start
		// still loads with this device's id.
		WriteSave(new Hashtable { ["CurrentVersion"] = "1", ["DeviceID"] = "another-device", ["HeartCount"] = "2" });
		Start();
		Assert.False(Save.HasKeyInt("HeartCount"));

		Restart();
		Start();
		Assert.Equal(GlobalVars.GetDeviceID(), Save.GetString("DeviceID"));
		Assert.Equal(150, DataManager.Instance.Gold);
	}
}
