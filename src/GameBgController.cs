/*
 * Singleton that swaps the scene background by level. changeBg finds the LevelBGData range for the
 * level and instantiates its prefab under this object, destroying the previous instance.
 */
using System;
using UnityEngine;

public class GameBgController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before Awake and after
    /// destruction.
    /// </summary>
    private static GameBgController m_instance;
    private GameObject m_lastPrefab;
    private int m_lastLevel = -1;
    private GameObject m_bg;

    public static GameBgController Instance
    {
        get
        {
            return m_instance;
        }
    }

    public void changeBg(int level)
    {
        // Repeated calls with the same level do nothing.
        if (m_lastLevel != level)
        {
            m_lastLevel = level;
            LevelBGData data = DataManager.Instance.m_levelBg.getLevelBGData(level);
            // Levels that share a prefab keep the existing instance; only a change of prefab
            // rebuilds it.
            if (m_lastPrefab != data.m_perfab)
            {
                m_lastPrefab = data.m_perfab;
                if (m_bg != null)
                {
                    UnityEngine.Object.Destroy(m_bg);
                }
                m_bg = (UnityEngine.Object.Instantiate(data.m_perfab) as GameObject);
                // Position and scale are reset after parenting so the background sits at this
                // object's origin at unit scale.
                m_bg.transform.parent = base.transform;
                m_bg.transform.localPosition = Vector3.zero;
                m_bg.transform.localScale = Vector3.one;
            }
        }
    }

    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
