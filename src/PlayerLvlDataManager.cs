/*
 * Loads a level-to-experience table from the PlayerLevel text resource and answers lookups against
 * it. Construction loads the table and sets the singleton, so only one instance may be created.
 * CalcPlayerLevel walks the table to turn total experience into a level, writing level-ups into
 * GlobalVars.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class PlayerLvlDataManager
{
    public static List<PlayerLvlDataConfig> mConfigs = new List<PlayerLvlDataConfig>();

    public PlayerLvlDataManager()
    {
        if (Singleton == null)
        {
            Singleton = this;
            OnLoad();
        }
        else 
        {
            // A second construction throws, leaving the first Singleton in place.
            throw new Exception();   
        }
    }

    public static PlayerLvlDataManager Singleton
    {
        get;
        private set;
    }

    private  void OnLoad() 
    {
        string textFileContent = ResourceManager.Singleton.LoadTextFile("PlayerLevel");
        StringReader sr = new StringReader(textFileContent);
        string strLine = sr.ReadLine();

        // load text file content
        while (strLine != null)
        {
            // Any line containing // anywhere is skipped, not just lines that start with it.
            if (strLine.Contains("//"))
            {
                // a comment, skip
                strLine = sr.ReadLine();
                continue;
            }
            else if (string.IsNullOrEmpty(strLine))
            {
                // an empty line, skip
                strLine = sr.ReadLine();
                continue;
            }

            // The first two fields are the level and its needed experience, both parsed as
            // integers.
            string[] content = ResourceManager.loadTextDataFromString(strLine);
            if (content.Length > 0)
            {
                PlayerLvlDataConfig config = new PlayerLvlDataConfig();
                config.m_Lvl = Convert.ToInt32(content[0]);
                config.m_NeedExp = Convert.ToInt32(content[1]);

                mConfigs.Add(config);
            }

            strLine = sr.ReadLine();
        }

        // close the stream reader
        sr.Close();
    }

    public int GetLvlDataFromConfig(int lvl)
    {
        // Level 0 is treated as 1 and also sets the global player's level to 1; unknown levels
        // return 0.
        if (lvl == 0)
        {
            lvl = 1;
            GlobalVars.m_Player.m_curLevel = 1;
        }
        for (int i = 0; i < mConfigs.Count; i++)
        {
            if (lvl == mConfigs[i].m_Lvl)
            {
                return mConfigs[i].m_NeedExp;
            }
        }
        return 0;
    }

    /// <summary>
    /// Subtracts each level's need from Exp: with needs 100 and 200, Exp 250 reaches level 2 and
    /// returns 150, the experience into that level; Exp 100 returns 0 at level 2.
    /// </summary>
    public int CalcPlayerLevel(int Exp)
    {
        int level = 1;
        for (int i = 1; i <= 99; i++)
        {
            Exp -= GetLvlDataFromConfig(i);
            if (Exp > 0)
            {
                level ++;
                continue;
            }
            else if (Exp == 0)
            {
                level ++;

                if (level > GlobalVars.m_Player.m_curLevel&&level!=1)
                {
                    GlobalVars.m_Player.m_curLevel = level;
                    GlobalVars.m_LevelUpFlag = true;
                }

                return Exp;
            }
            else
            {
                if (level > GlobalVars.m_Player.m_curLevel&&level!=1)
                {
                    GlobalVars.m_Player.m_curLevel = level;
                    GlobalVars.m_LevelUpFlag = true;
                }

                Exp += GetLvlDataFromConfig(i);
                return Exp;
            }
        }
        return 0;
    }
}
