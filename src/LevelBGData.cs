/*
 * Serializable entry giving an inclusive level range and its background prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelBGData
{
    public int m_startLevel;
    public int m_endLevel;
    public GameObject m_perfab;
}
