/*
 * Asset mapping inclusive level ranges to background data; the first range holding the level wins,
 * and null means no range covers it.
 */
using UnityEngine;

public class LevelBGConfig : ScriptableObject
{
    public LevelBGData[] m_datas;

    public LevelBGData getLevelBGData(int level)
    {
        for (int i = 0; i < m_datas.Length; i++)
        {
            if (m_datas[i].m_startLevel <= level && m_datas[i].m_endLevel >= level)
            {
                return m_datas[i];
            }
        }
        return null;
    }
}
