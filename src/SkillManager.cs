/*
 * Keeps skill definitions and per-skill progress in static lists and ties them to saved data. The
 * constructor, allowed once, parses the skill text resource into m_Configs and one SkillStatus per
 * distinct skill, then copies saved levels into those statuses. Levels go to and from storage as
 * an int array whose index i matches m_Skills[i] and enum value i+1, so m_Skills must hold at
 * least SK_Count entries. Equipped skills live in the GlobalVars player slots and are mirrored to
 * a separate three-entry saved array.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class SkillManager
{
    /// <summary>
    /// Every parsed row, one per skill and level; filled only by OnLoad.
    /// </summary>
    public static List<DataSkill> m_Configs = new List<DataSkill>();

    public static SkillManager Singleton { get; private set; }

    public static List<SkillStatus> m_Skills = new List<SkillStatus>();

    private int[] m_skillsDataArray = null;

    /// <summary>
    /// Scratch buffer for the saved slot array; replaced on each load.
    /// </summary>
    private int[] tempSlotArray = new int[3];

    /// <summary>
    /// A second construction throws, so the static lists are filled once; OnLoad must run before
    /// ArrayToSkillsStatus because that method indexes m_Skills.
    /// </summary>
    public SkillManager()
    {
        if (Singleton == null)
        {
            Singleton = this;

            OnLoad();

            m_skillsDataArray = new int[(int)SkillType.SK_Count];
            if (!SaveDataInJson.Instance.HasKeyArray("SkillsData"))
            {
                for (int i = 0; i < (int)SkillType.SK_Count; i++)
                {
                    m_skillsDataArray[i] = 0;
                }
                ArrayToSkillsStatus(m_skillsDataArray);
            }
            else
            {
                m_skillsDataArray = SaveDataInJson.Instance.GetIntArray("SkillsData", "ArkEncodingIntArrayData", (int)SkillType.SK_Count);
                ArrayToSkillsStatus(m_skillsDataArray);
            }
        }
        else
        {
            throw new System.Exception();            
        }
                
    }

    public static DataSkill GetSkillConfig(string skName, int lvl)
    {
        // The invalid name and levels above 11 return null at once; otherwise a linear scan must
        // match both name and level, and a missing pair also yields null.
        if(skName == "SK_Invalid" || lvl > 11)
             return null;

        foreach (DataSkill skill in m_Configs )
        {
            if(skName == skill.m_Name && lvl == skill.m_skLvl )
                return skill;
        }
        return null;
    }    
  
    public int changeSkillsToMoon()
    {
        int moonScraps = 0;
        for (int i = 0; i < m_Skills.Count; i++)
        {
            moonScraps += changeSkillToMoon(i);
        }
        return moonScraps;
    }

    //计算某一技能可以兑换莫星换片
    private int changeSkillToMoon(int skillIndex)
    {
        // Adds the moon scrap cost of every level from 1 up to the current one, and levels without
        // a config add nothing. Example: level 2 with costs 5 and 8 returns 13; level 0 returns 0.
        int curLevel;
        curLevel = m_Skills[skillIndex].m_curLevel;
        int moonScrap = 0;
        for (int i = 1; i <= curLevel; i++)
        {
            DataSkill skillInfo;
            skillInfo = GetSkillConfig(m_Skills[skillIndex].m_skill_id.ToString(), i);

            if (skillInfo != null)
            {
                moonScrap += skillInfo.m_NeedMoonScrap;
            }

        }
        return moonScrap;
    }

    private void OnLoad()
    {
        string textFile = ResourceManager.Singleton.LoadTextFile("Skills");
        StringReader reader = new StringReader(textFile);

        string line = reader.ReadLine();

        bool is_find = false;
        while (line != null)
        {
            // Any line containing "//" anywhere is dropped whole, not only the part after the
            // marker.
            if( line.Contains("//"))
            {
                line = reader.ReadLine();
                continue;
            }
            if( string.IsNullOrEmpty(line))
            {
                line = reader.ReadLine();
                continue;
            }

            string[] tokenList = ResourceManager.loadTextDataFromString(line);
            if ( tokenList.Length > 0)
            {
                DataSkill skillConfig = new DataSkill();
                // Enum.Parse throws on a first token that names no SkillType, and the indexing
                // below throws on short rows, so each row needs at least nine tokens.
                skillConfig.m_skill_id = (SkillType)System.Enum.Parse(typeof(SkillType), tokenList[0]);
                
                foreach (SkillStatus skillStatus in m_Skills )
                {
                    if( skillStatus.m_skill_id == skillConfig.m_skill_id )
                        is_find = true;
                }
                
                // A SkillStatus is created only for the first row of each skill, so m_Skills
                // follows the order in which skills first appear in the file.
                if (!is_find)
                {
                    SkillStatus skillStatus = new SkillStatus();
                    skillStatus.m_skill_id = skillConfig.m_skill_id;
                    skillStatus.m_skName = tokenList[0];
                    m_Skills.Add(skillStatus);
                    is_find = false;
                }
                
                skillConfig.m_Name = tokenList[0];
                skillConfig.m_skDes = tokenList[1];
                skillConfig.m_skEffect = tokenList[2];
                skillConfig.m_skLvl = System.Convert.ToInt32(tokenList[3]);
                skillConfig.m_Data = float.Parse(tokenList[4]);
                skillConfig.m_NeedMoonScrap = int.Parse(tokenList[5]);
                skillConfig.m_RandomFixValue = int.Parse(tokenList[6]);
                skillConfig.m_LevelToUnlock = int.Parse(tokenList[7]);
                skillConfig.m_sortNum = int.Parse(tokenList[8]);

                m_Configs.Add(skillConfig);
                
            }
            line = reader.ReadLine();
            // Resetting here keeps one row's match from suppressing the next skill.
            is_find = false;
        }
        reader.Close();
    }

    public SkillType intToSkillTypeEnum(int skillInt)
    {
        // Only values above SK_Count + 1 are rejected; negatives and numbers with no named member
        // pass through Enum.ToObject unchanged.
        if (skillInt > (int)SkillType.SK_Count + 1)
        {
            Debug.Log("=========intToSkillTypeEnum:" + skillInt);
            return SkillType.SK_Invalid;
        }

       return (SkillType)System.Enum.ToObject(typeof(SkillType), skillInt);
    }

    public void InitSkillStatusArray()
    {
        int[] skillsDataArray = new int[(int)SkillType.SK_Count];
        // With no save, each status is reset to level 0 with its next cost taken from its level-1
        // config, and a zero array is saved; a missing level-1 config makes the member access
        // throw.
        if (!SaveDataInJson.Instance.HasKeyArray("SkillsData"))
        {
            for (int i = 0; i < (int)SkillType.SK_Count; i++)
            {
                m_Skills[i].m_skill_id = (SkillType)(i + 1);
                m_Skills[i].m_skName = ((SkillType)(i+1)).ToString();

                m_Skills[i].m_curLevel = 0;
                m_Skills[i].m_curNextMoonScrap = GetSkillConfig(intToSkillTypeEnum(i+1).ToString(), 1).m_NeedMoonScrap;
                skillsDataArray[i] = 0;
            }
            SaveDataInJson.Instance.SetIntArray("SkillsData", skillsDataArray);
        }
        else
        {
            // Both branches read the same key the same way.
            if (!LoginManager.Instance.IsKiiLogin)
            {
                skillsDataArray = SaveDataInJson.Instance.GetIntArray("SkillsData", "ArkEncodingIntArrayData", (int)SkillType.SK_Count);
            }
            else
            {
                skillsDataArray = SaveDataInJson.Instance.GetIntArray("SkillsData", "ArkEncodingIntArrayData", (int)SkillType.SK_Count);
            }
            for (int i = 0; i < (int)SkillType.SK_Count; i++)
            {
                m_Skills[i].m_curLevel = skillsDataArray[i];
                m_Skills[i].m_skill_id = (SkillType)(i + 1);
                m_Skills[i].m_skName = ((SkillType)(i + 1)).ToString();
                int tmpCurLevel = skillsDataArray[i];
                // Levels below 10 show the cost of the next level, so level 3 shows the level-4
                // cost; level 10 and above show 0.
                if (tmpCurLevel < 10)
                {
                    m_Skills[i].m_curNextMoonScrap = GetSkillConfig(intToSkillTypeEnum(i + 1).ToString(), skillsDataArray[i] + 1).m_NeedMoonScrap;
                }
                else
                {
                    m_Skills[i].m_curNextMoonScrap = 0;
                }
            }
        }
    }

    /// <summary>
    /// Walks levels 1 to 11, skipping those without a config, and counts each whose m_skLvl is at
    /// most Exp, stopping at the first that exceeds it. Example: Exp 3 with configs for every level
    /// gives 3.
    /// </summary>
    public int CalcSkillLevel(int Exp, string iSkill)
    {
        int lvl = 0;
        for (int i = 0; i <= 10; ++i)
        {
            DataSkill skillConfig = GetSkillConfig(iSkill, (i + 1));
            if (skillConfig != null)
            {
                if (Exp - skillConfig.m_skLvl >= 0)
                {
                    lvl++;
                }
                else
                {
                    return lvl;
                }
            }
        }
        return lvl;
    }

    /// <summary>
    /// Returns false for every skill.
    /// </summary>
    public static bool IsSkillEffecting( SkillType t )
    {
        return false;
    }

    /// <summary>
    /// Refreshes the player's slots from the save as LoadCurSkillSlot does, then reports whether
    /// any available slot holds 0, the SK_Invalid value; m_AvailableSlotNum above the stored length
    /// would index out of range.
    /// </summary>
    public bool hasEmpty()
    {
        tempSlotArray = SaveDataInJson.Instance.GetIntArray("SkillSlot", "ArkEncodingIntArrayData", 3);
        for(int i = 0; i < GlobalVars.m_AvailableSlotNum; ++i)
        {
            GlobalVars.m_Player.m_SkillSlot[i] = (SkillType)tempSlotArray[i];
        }


        for(int i = 0; i < GlobalVars.m_AvailableSlotNum; ++i )
        {
            if ( (int)GlobalVars.m_Player.m_SkillSlot[i] == 0 )
                return true;
        }
        return false;
    }


    public bool isEquipped( SkillType t)
    {
        //force refresh player's data
        LoadCurSkillSlot();
        for (int i = 0; i < GlobalVars.m_AvailableSlotNum; ++i)
        {
            if ( GlobalVars.m_Player.m_SkillSlot[i] == t)
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Only the first m_AvailableSlotNum entries are overwritten; the rest keep what tempSlotArray
    /// last held, and the whole array is saved.
    /// </summary>
    public void SaveCurSkillSlot()
    {
        for (int i = 0; i < GlobalVars.m_AvailableSlotNum; ++i)
        {
            tempSlotArray[i] = (int)GlobalVars.m_Player.m_SkillSlot[i];
        }
        SaveDataInJson.Instance.SetIntArray("SkillSlot", tempSlotArray);        
    }
    public void LoadCurSkillSlot()
    {
        tempSlotArray = SaveDataInJson.Instance.GetIntArray("SkillSlot", "ArkEncodingIntArrayData", 3);
        for (int i = 0; i < GlobalVars.m_AvailableSlotNum; ++i)
        {
            GlobalVars.m_Player.m_SkillSlot[i] = (SkillType)tempSlotArray[i];
        }
    }
	
    public void SaveCurSkillsData()
    {
        SaveDataInJson.Instance.SetIntArray("SkillsData", SkillsStatusToArray());
    }

    /// <summary>
    /// Linear search by id; returns null when no status has it.
    /// </summary>
    public static SkillStatus GetSkill(SkillType t)
    {
        foreach (SkillStatus SK_status in m_Skills)
        {
            if (SK_status.m_skill_id == t)
            {
                return SK_status;
            }
        }

        return null;
    }
       
    /// <summary>
    /// Entry i is m_Skills[i].m_curLevel, the positional layout that the constructor and
    /// InitSkillStatusArray read back.
    /// </summary>
    public int[] SkillsStatusToArray()
    {
        int[] tmpSkillsDataArray = new int[(int)SkillType.SK_Count];
        for (int i = 0; i < (int)SkillType.SK_Count; i++)
        {
            tmpSkillsDataArray[i] = m_Skills[i].m_curLevel;
        }
        return tmpSkillsDataArray;
    }
    /// <summary>
    /// Copies the first SK_Count entries into m_Skills by position; a shorter array throws.
    /// </summary>
    public void ArrayToSkillsStatus( int[] skillsArray  )
    {
        for (int i = 0; i < (int)SkillType.SK_Count; i++)
        {
            m_Skills[i].m_curLevel = skillsArray[i];
        }
    }
}
