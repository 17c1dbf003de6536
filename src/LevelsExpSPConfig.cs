/*
 * Holds per-level exp values and integer field arrays read from the "LevelsExpSP" config. The
 * first GetConfig call loads them into a static dictionary keyed by level.
 */
using System;
using System.Collections.Generic;
using Webgame.Utility;

public class LevelsExpSPConfig
{
	public int level;
	public int exp;
	public int[] moonScrapFields;

	static Dictionary<int, LevelsExpSPConfig> mLevels = null;

	public static LevelsExpSPConfig GetConfig(int level)
	{
		// Unknown levels return null.
		if (mLevels == null)
		{
			Load();
		}
		if (mLevels.ContainsKey(level))
		{
			return mLevels[level];
		}
		return null;
	}

	public static void Load()
	{
		mLevels = new Dictionary<int, LevelsExpSPConfig>();
		
		ConfigOperator configOperator = new ConfigOperator("LevelsExpSP");
		configOperator.Read();
		string[] keys = configOperator.GetKeys();
		foreach( string key in keys )
		{
			string value = configOperator.GetStringValue(key);
			// The value is the exp followed by comma-separated fields; doubled spaces yield empty
			// tokens, which are skipped, and tokens past the second are ignored.
			string[] tokens = value.Split(' ');
			string[] stringdata = new string[2];
			int j = 0;
			for( int i = 0 ; i < tokens.Length ; i++ )
			{
				// Keeps only the first two non-empty tokens.
				if(string.IsNullOrEmpty(tokens[i]) || tokens[i] == " " || j == stringdata.Length)
					continue;
				stringdata[j] = tokens[i];
				j++;
			}
			
			// Any entry with a bad number or fewer than two tokens is dropped here. A repeated
			// level also fails at Add, so the first entry is kept.
			try
			{
				LevelsExpSPConfig info = new LevelsExpSPConfig();
				info.level = int.Parse(key);
				info.exp = int.Parse(stringdata[0]);
				info.moonScrapFields = Utils.ParseIntArray(stringdata[1].Split(','));
				mLevels.Add(info.level, info);
			}
			catch { }
		}
	}
}
