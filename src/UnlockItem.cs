/*
 * Serializable record holding an id, an unlock level and a give number.
 */
using UnityEngine;
using System;

[Serializable]
public class UnlockItem
{
    public string m_id;
    public int m_unlockLevel;
    public int m_giveNumber;
}
