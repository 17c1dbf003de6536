/*
 * Holds the player's experience, level, moon scraps and three skill slots; LevelUp reloads the
 * experience needed for the current level and shows the level-up window.
 */
using UnityEngine;

public class PlayerLvlDataConfig
{
    public int m_Lvl;
    public int m_NeedExp;
}
public class PlayerData
{
    public int m_TotalExp = 0;
    public int m_curLevel = 0;
    public int m_curNeedExp = 0;
    public AntiCheat m_MoonScrap = new AntiCheat(0);
    public SkillType[] m_SkillSlot = new SkillType[3];

    public void LevelUp()
    {
        m_curNeedExp = PlayerLvlDataManager.Singleton.GetLvlDataFromConfig(m_curLevel);
        UIPlayerLevelUp.Instance.show();
    }
}
