// Plain stand-in for the game's board tactics (TacticManager, PlayerModels), which are not in these files: they only hold the values they are given.
using System;
using System.Collections.Generic;

public class TacticManager
{
	public static TacticManager mInstance = new TacticManager();

	public Tactic CurrentTactic;
	public float mColorDifficulty;
	public string m_playerModel;

	public void SetPlayerModel(string name)
	{
		if (Array.IndexOf(PlayerModels.GetNames(), name) < 0)
		{
			throw new ArgumentException("Unknown player model " + name);
		}
		m_playerModel = name;
	}

	public void ClearPlayerModel()
	{
		m_playerModel = null;
	}
}

public class Tactic
{
	public string mName;
	public TacticResource Resource = new TacticResource();
	public string m_debugRange = string.Empty;
	public float[] m_colorWeights;

	public string GetDebugRange()
	{
		return m_debugRange;
	}

	public float[] GetColorWeights()
	{
		return m_colorWeights;
	}
}

public class TacticResource
{
	public string m_name = string.Empty;
	public float m_value;

	public string GetName()
	{
		return m_name;
	}

	public float GetValue()
	{
		return m_value;
	}
}

public static class PlayerModels
{
	public static readonly List<string> Names = new List<string>();

	public static string[] GetNames()
	{
		return Names.ToArray();
	}
}
