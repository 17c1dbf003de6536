/*
 * Holds serializable view settings: ComboData and CharacterSize records stored in arrays on the
 * Const asset, plus near/far pairs, each giving a span of far minus near.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ComboData
{
	public string m_sound;
	public string m_text;
	public int m_effect;
}

[System.Serializable]
public class CharacterSize
{
	public string m_character;
	public float m_scale;
}

// view data
public class Const : ScriptableObject {


	public float m_flipNear = -300f;
	
	public float m_rotNear = -100f;
	public float m_rotFar = -50f;
	/// <summary>
	/// With the defaults, -50 − (-100) gives 50.
	/// </summary>
	public float RotSpace{ get{ return m_rotFar - m_rotNear; } }
	
	public float m_mapSize = 234f;
	
	public CharacterSize[] m_characterSizes;
	public ComboData[] m_comobDatas;
	public float m_moveNear = -100f;
	public float m_moveFar = -50f;
	public float MoveSpace{ get{ return m_moveFar - m_moveNear; } }
	
	public float m_scaleNear = -100f;
	public float m_scaleFar = -50f;
	public float ScaleSpace{ get{ return m_scaleFar - m_scaleNear; } }
	public float m_scaleLimit = 0.3f;
	
	public float m_loadingScale = 1.5f;
	public int m_startMoney = 150;
}
