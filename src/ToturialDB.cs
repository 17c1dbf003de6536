/*
 * Holds tutorial data as a ScriptableObject. init must run before isUnlock, because it builds the
 * id-to-level map from both unlock arrays. An id repeated across either array makes Dictionary.Add
 * throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToturialDB : ScriptableObject
{

	public UnlockItem[] m_unlockItems;
	public UnlockItem[] m_unlockItemsInGame;
	public string[] m_flowerTips;
	public LevelTypeData[] m_levelTypeDatas;
	private Dictionary<string, int> m_unlockItemLevel;

	public void init()
	{
		m_unlockItemLevel = new Dictionary<string, int>();
		for (int i=0;i<m_unlockItems.Length;i++)
		{
			m_unlockItemLevel.Add(m_unlockItems[i].m_id,
			                      m_unlockItems[i].m_unlockLevel);
		}
		for (int i=0;i<m_unlockItemsInGame.Length;i++)
		{
			m_unlockItemLevel.Add(m_unlockItemsInGame[i].m_id,
			                      m_unlockItemsInGame[i].m_unlockLevel);
		}
	}
	
	/// <summary>
	/// Linear search that returns the first match, or null if none matches.
	/// </summary>
	public LevelTypeData getLevelTypeData(LevelType type)
	{
		for (int i=0;i<m_levelTypeDatas.Length;i++)
		{
			if(m_levelTypeDatas[i].m_type == type)
				return m_levelTypeDatas[i];
		}
		return null;
	}

	/// <summary>
	/// Ids not in the map count as unlocked. The check is inclusive, so unlock level 5 at level 5
	/// returns true.
	/// </summary>
	public bool isUnlock(string id, int level)
	{
		int unlockLevel;
		if(m_unlockItemLevel.TryGetValue(id, out unlockLevel ))
		{
			return unlockLevel <=level;
		}
		return true;
	}

}
