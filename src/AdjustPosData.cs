/*
 * Keeps a position per string id in two parallel lists, where m_poss[i] belongs to m_ids[i];
 * savePos overwrites an existing id or appends a new pair, and getPos searches linearly and
 * returns Vector3.zero for an unknown id.
 */
using UnityEngine;
using System.Collections.Generic; 

public class AdjustPosData : ScriptableObject {
	public List<string> m_ids;
    public List<Vector3> m_poss;

    public Vector3 getPos(string id)
    {
        for (int i = 0; i < m_ids.Count;i++ )
        {
            if (m_ids[i] == id)
                return m_poss[i];
        }

        return Vector3.zero;
    }

    public void savePos(string id, Vector3 v)
    {
        if (m_ids == null)
        {
            m_ids = new List<string>();
            m_poss = new List<Vector3>();
        }

        for (int i = 0; i < m_ids.Count; i++)
        {
            if (m_ids[i] == id)
            {
                m_poss[i] = v;
                return; 
            }
        }

        m_ids.Add(id);
        m_poss.Add(v);
    }

}
