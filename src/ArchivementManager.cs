/*
 * Loads achievement tiers from the "Archivement" text resource into lists grouped by case key,
 * keeps a current level for each case, and decides which tier is current and whether it has been
 * reached. Construction reads the file once. initOnKiiLoginSuccess copies the server levels into
 * m_archivementMap. RefreshArchivements checks progress counters against each case's current tier
 * and stamps reached tiers with the server time, and CollectArchivement pays a tier's coins and
 * advances its level. While logged in to Kii, GetArchivementDataByCase takes the level from
 * LoginManager instead of m_archivementMap.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using KiiCorp.Cloud.Storage;

/// <summary>
/// One tier of an achievement case, built from one data line of the resource file.
/// </summary>
public class ArchivementData
{
	public int target;
	public bool showProgress;
	public string name;
	public string discribe;
	/// <summary>
	/// Coin reward, held through AntiCheat and read back through RealValue; it is set only by
	/// setCoin.
	/// </summary>
	public AntiCheat m_coins;
	public string casename;
	/// <summary>
	/// Set to 0 on load, to -2000 for ARC, Stage, Charge and Star, and to 2 for FaceBook; a reached
	/// tier gets the server time from LoginManager.ConvertDateTimeInt.
	/// </summary>
	public double status;
	/// <summary>
	/// Marks a tier as already counted, so RefreshArchivement stamps its status only once.
	/// </summary>
	public bool isCount;

	public ArchivementData()
	{
	}
    public void setCoin(int coin) {
        m_coins = new AntiCheat(10, -10);
        m_coins.RealValue = coin;
    }
}

public class ArchivementManager {
    public   static ArchivementManager Singleton { get; private set; }
    
    /// <summary>
    /// Case key to its tiers in file order; a case's level is an index into this list.
    /// </summary>
    public Dictionary<string, List<ArchivementData>> m_archivementDataMap = new Dictionary<string, List<ArchivementData>>();
    /// <summary>
    /// The same list objects, ordered by where their keys first appear in the file.
    /// </summary>
    public List<List<ArchivementData>> m_sortList = new List<List<ArchivementData>>();
    /// <summary>
    /// Current level per case, filled at Kii login, raised by CollectArchivement and zeroed for
    /// three cases by ClearArchivements.
    /// </summary>
    public Dictionary<string, int> m_archivementMap = new Dictionary<string, int>();

	public int FinishedCount{ get;set;}
	public int CoinsToCollect{ get;set;}
	public string showtipName{ get;set;}

	/// <summary>
	/// Only one instance may exist; a second construction throws, and the first one loads the file
	/// before returning.
	/// </summary>
	public ArchivementManager() {
        if (ArchivementManager.Singleton == null) {
            ArchivementManager.Singleton = this;
            OnCreate();
        }
            else {
            throw new System.Exception();
        }
    }


    //  读取txt文件内的成就序列
    private void OnCreate() {


        string archivementContext = ResourceManager.Singleton.LoadTextFile("Archivement");
        System.IO.StringReader reader = new System.IO.StringReader(archivementContext);
        string record = reader.ReadLine();
        while (record != null) {
            // A line containing // anywhere is skipped whole, not just from the marker on.
            if (record.Contains("//")) {
                record = reader.ReadLine();
                continue;
            }
            if (string.IsNullOrEmpty(record)) {
                record = reader.ReadLine();
                continue;
            }
            string[] values = ResourceManager.loadTextDataFromString(record);       //从一行中提取合法的string
            if (values.Length > 0) {
                var data = new ArchivementData();

                string key = values[0];                                                         //records中的第0位为键            
                List<ArchivementData> list;

                // Lines for one key may be spread over the file, because the first occurrence
                // creates a single list that both collections share and later lines append to.
                if (m_archivementDataMap.TryGetValue(key, out list) == false) {
                    list = new List<ArchivementData>();
                    m_archivementDataMap.Add(key, list);
                    m_sortList.Add(list);
                }

                data.name = values[1];                                      //成就目标的名字
                data.target = System.Convert.ToInt32(values[2]);            //进度
                data.showProgress = System.Convert.ToInt32(values[3]) == 1;//进度条显示类型
                data.setCoin(System.Convert.ToInt32(values[4]));
                // The description column is optional; without it, discribe stays null.
                if (values.Length >= 6) {
                    data.discribe = values[5];
                }

                data.casename = key;
                data.status = 0;
                if (data.casename == "ARC" || data.casename == "Stage" || data.casename == "Charge" || data.casename == "Star") {
                    data.status = -2000;
                }
                if (data.casename == "FaceBook") {
                    data.status = 2;
                }

                data.isCount = false;
                list.Add(data);
            }
            record = reader.ReadLine();
        }
        reader.Close();
    }

    //  第一次登陆kii后初始化archivement的状态值
	public void initOnKiiLoginSuccess()
	{
        foreach (var iter in m_archivementDataMap) {
            // Each key must name an AchievementType member, or Enum.Parse throws.
            int iArchivementLevel = LoginManager.Instance.getArchiveLevel((int)Enum.Parse(typeof(AchievementType), iter.Key));
            m_archivementMap[iter.Key] = iArchivementLevel;
	}
   
        UIWindowManager.Singleton.GetUIWindow<UIArchivement>().RefreshArchivementBoards();
    }


    //  清空archivement的状态值
	public void ClearArchivements()
	{

        m_archivementMap["Stage"] = 0;
        m_archivementMap["Star"] = 0;
        m_archivementMap["WindMill"] = 0;
	}


    //  刷新archivement的状态值
	private void RefreshArchivement(string key, int cur_value)
	{
		// Nothing is counted unless the player is logged in to Kii.
		if(!LoginManager.Instance.IsKiiLogin)
            return;
        ArchivementData data;
        // A false return means the case still has a current tier, because its level is below the
        // tier count; a true return means all tiers are done, so nothing is checked.
        if(!GetArchivementDataByCase(key, out data))
        {
            if(key == "FaceBook" && LoginManager.Instance.getArchiveLevel((int)Enum.Parse(typeof(AchievementType),"FaceBook")) == 1)
                return;
            if(key == "Login" && LoginManager.Instance.getArchiveLevel((int)Enum.Parse(typeof(AchievementType), "Login")) == 1)
                return;
            // For example, a target of 100 with cur_value 120 counts as reached, while a target of
            // 0 never does.
            if (cur_value >= data.target  && data.target != 0)
            {
                FinishedCount++;
                int level;
                m_archivementMap.TryGetValue(key, out level);
                for (int i = 0; i < m_sortList.Count; ++i)
                {
                    if (i < 0 || i >= m_sortList.Count)
                        continue;
                    List<ArchivementData> datalist = m_sortList[i];                    
                    // The tier at the stored level (0 if the case has no entry) is stamped only
                    // once, guarded by isCount.
                    if ((datalist[0].casename == key) && (datalist[level].isCount == false))
                    {
                        data.name = Localization.Get(data.name);
							showtipName = data.name;
						datalist[level].status = LoginManager.ConvertDateTimeInt(LoginManager.Instance.ServerTime);
						datalist[level].isCount = true;
	                }
	            }
	        }
	    }
	}

	public void RefreshArchivements()
	{
		if(LoginManager.Instance.IsInSyncUser)
			return;

        // Reached tiers are counted anew on each refresh.
        FinishedCount = 0;

		RefreshArchivement("WindMill", GlobalVars.WindMillRotaion);

		GlobalVars.CloudCollectNum = SaveDataInJson.Instance.GetInt("CollectGoldCloudNum");
		RefreshArchivement("CloudChaser", GlobalVars.CloudCollectNum);

        RefreshArchivement("FaceBook", GlobalVars.FaceBookLogin);
        // The Login level is reloaded from the server first, and a progress of 1 is passed, so any
        // Login tier with target 1 counts as reached.
        Singleton.m_archivementMap["Login"] = LoginManager.Instance.getArchiveLevel((int)Enum.Parse(typeof(AchievementType), "Login"));
        RefreshArchivement("Login", 1);
    }
    /// <summary>
    /// Pays the current tier's coins, raises the case level by one and returns the tier that is
    /// current afterwards. Example: with 3 tiers at level 2, the level becomes 3, bCaseEnd is true
    /// and the last tier is returned. While logged in to Kii, the returned tier follows the server
    /// level rather than the raised local one.
    /// </summary>
    public ArchivementData CollectArchivement(string caseName, out bool bCaseEnd, out int addCoins)
	{	

        ArchivementData data;
		GetArchivementDataByCase(caseName, out data);
		addCoins = data.m_coins.RealValue;

		if(caseName.Equals("Login"))
        {
            SaveDataInJson.Instance.SetString("LastCollectLoginArchivementTime", Convert.ToString(LoginManager.Instance.ServerTime));
		}

        // The indexer throws KeyNotFoundException if caseName has no entry yet, because it is not
        // added here.
        ++m_archivementMap[caseName];
        if(m_archivementMap[caseName] >= m_archivementDataMap[caseName].Count)
			bCaseEnd = true;
		else	
			bCaseEnd = false;

		GetArchivementDataByCase(caseName, out data);

		return data;
	}

    //  获得archivement的状态值
	public bool GetArchivementDataByCase(string caseName, out ArchivementData data)
	{
		int level;		
		
		if(LoginManager.Instance.IsKiiLogin) {
            List<ArchivementData> dataList;
			if( m_archivementDataMap.TryGetValue(caseName, out dataList))
			{
				int serverLevel;
				serverLevel = LoginManager.Instance.getArchiveLevel((int)Enum.Parse(typeof(AchievementType), caseName));
				// With 4 tiers, server level 4 gives index 3 and true, while level 2 gives index 2
				// and false.
				if(serverLevel >= dataList.Count)
				{
					data = dataList[dataList.Count-1];
					return true;
				}
				else
				{
					data = dataList[serverLevel];
					return false;
				}
			}
		} else{
            List<ArchivementData> dataList;
			if( m_archivementMap.TryGetValue(caseName, out level) 
				&& m_archivementDataMap.TryGetValue(caseName, out dataList) )
			{
                if (level >= dataList.Count) {
					data = dataList[dataList.Count-1];
					return true;
				}
				else
				{
                    data = dataList[level];
					return false;
				}
			}
		}
		data = new ArchivementData();
	    return false;
	}

	/// <summary>
	/// Each level is stored as an int under "Archivement_" plus its case key before both data files
	/// are written.
	/// </summary>
	public void Save()
	{
        foreach (var iter in m_archivementMap) {
            SaveDataInJson.Instance.SetInt("Archivement_" + iter.Key, iter.Value);
		}
        SaveDataInJson.Instance.SaveFile("ArkEncodingData");
        SaveDataInJson.Instance.SaveFile("ArkEncodingIntArrayData");
	}
}
