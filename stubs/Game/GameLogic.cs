// Plain stand-in for the game's match-3 board (GameLogic), which is not in these files: it only holds the values it is given.
using System.Collections.Generic;
using UnityEngine;

public class GameLogic : MonoBehaviour
{
	public static GameLogic Singleton { get; private set; }

	public StageData PlayingStageData;
	public bool PauseTime;
	public bool m_blockMove;
	public bool m_isLockQuit;
	public bool m_isFinished;
	public int m_progress;
	public float m_timeRemain;
	public int[] m_nutsHeight = new int[0];
	public Dictionary<TSpecialBlock, int> m_specialBlocks = new Dictionary<TSpecialBlock, int>();
	public Dictionary<int, int> mColorsPool = new Dictionary<int, int>();
	public Dictionary<CollectType, int> mColorsCountForDebug = new Dictionary<CollectType, int>();
	public BoardTweenData m_moonPositionTweenData = new BoardTweenData();
	public BoardTweenData m_moonScaleTweenData = new BoardTweenData();
	public BoardTweenData m_moonAlphaTweenData = new BoardTweenData();
	public UIBuff m_itemBuff;
	public int m_itemX = -1;
	public int m_itemY = -1;
	public Vector3 m_itemPosition;
	public int m_colorBlockX = -1;
	public int m_colorBlockY = -1;
	public List<string> m_touches = new List<string>();

	void Awake()
	{
		Singleton = this;
	}

	public static void destroy()
	{
		Singleton = null;
	}

	public void ResumeGame()
	{
		PauseTime = false;
	}

	public void cheatFinish()
	{
		m_isFinished = true;
	}

	public int GetProgress()
	{
		return m_progress;
	}

	public float GetTimeRemain()
	{
		return m_timeRemain;
	}

	public int[] GetNutsHeight()
	{
		return m_nutsHeight;
	}

	public int GetSpecialBlockCount(TSpecialBlock type)
	{
		int n;
		m_specialBlocks.TryGetValue(type, out n);
		return n;
	}

	public Vector3 initItem(UIBuff buff, out int x, out int y)
	{
		m_itemBuff = buff;
		x = m_itemX;
		y = m_itemY;
		return m_itemPosition;
	}

	public void setColorBlock(int x, int y)
	{
		m_colorBlockX = x;
		m_colorBlockY = y;
	}

	public void OnTouchBegin()
	{
		m_touches.Add("begin");
	}

	public void OnTouchMove()
	{
		m_touches.Add("move");
	}

	public void OnTouchEnd()
	{
		m_touches.Add("end");
	}

	public void OnTap()
	{
		m_touches.Add("tap");
	}
}

public class BoardTweenData
{
	public UITweener m_appliedTo;

	public void SetToTweenPosition(TweenPosition tween)
	{
		m_appliedTo = tween;
	}

	public void SetToTweenScale(TweenScale tween)
	{
		m_appliedTo = tween;
	}

	public void SetToAlpha(TweenAlpha tween)
	{
		m_appliedTo = tween;
	}
}
