/*
 * Item asset whose init calls init on every item. It indexes m_items by m_id in m_dict, while the
 * m_goldKey entries are initialised but not indexed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDataBase : ScriptableObject
{
    public DataItem[] m_items;
    public DataItem[] m_goldKey;
    public Dictionary<string, DataItem> m_dict;

    public void init()
    {
        m_dict = new Dictionary<string, DataItem>();
        for (int i = 0; i < m_items.Length; i++)
        {
            m_items[i].init();
            // Dictionary.Add throws on a repeated key, so m_id must be unique across m_items.
            m_dict.Add(m_items[i].m_id, m_items[i]);
        }
        for (int i = 0; i < m_goldKey.Length; i++)
        {
            m_goldKey[i].init();
        }
    }
}
