/*
 * Per-level-type settings with a fail-tip picker that chooses evenly over its own tips and an
 * optional extra list.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelTypeData
{
    public LevelType m_type;
    public string[] m_failTips;
    public string m_failText;

    public string getFailTip(string[] flowerTips)
    {
        int tipCount = this.m_failTips.Length + ((flowerTips == null) ? 0 : flowerTips.Length);
        // The upper bound is exclusive. With 3 own tips and 2 flowerTips, indices 0 to 4 are
        // possible, and 3 and 4 map to flowerTips[0] and flowerTips[1].
        int tipIndex = UnityEngine.Random.Range(0, tipCount);
        if (tipIndex >= this.m_failTips.Length)
        {
            tipIndex -= this.m_failTips.Length;
            return flowerTips[tipIndex];
        }
        return this.m_failTips[tipIndex];
    }
}
