/*
 * Fills one StageData from a row of the "Stages" table. The whole table is parsed once into a
 * static dictionary shared by every instance and reused by later loads. Column 0 is the key and
 * columns 1 to 14 follow in a fixed order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A stage's rules, read from the "Stages" table: one row per stage, keyed by the stage number, or by
/// "stage-n" for the n-th search level of a story stage; lists inside a field are space-separated.
/// </summary>
public class StageData
{
	public int IsStoryStage;
	public int NotUnlockStoryFlag;
	public GameTarget Target;
	public int StepLimit;
	public int TimeLimit;
	public int[] StarScore = new int[3];
	public int[] CollectCount = new int[(int)CollectType.EatColorBomb + 1];
	public int Nut1Count;
	public int Nut2Count;
	public int JellyWeight;
	public int JellyStoneLayerWeight;
	public int JellyCageWeight;
	public int JellyChocolateWeight;

	private int[] m_colors = new int[0];

	private static Dictionary<string, string[]> m_rows;

	public static StageData CreateStageData()
	{
		return new StageData();
	}

	public void LoadStageData(int stage)
	{
		Load(stage.ToString());
	}

	public void LoadUnlockStageData(int stage, int n)
	{
		Load(stage + "-" + n);
	}

	/// <summary>
	/// The i-th color that drops in this stage.
	/// </summary>
	public CollectType GetColor(int i)
	{
		return (CollectType)m_colors[i];
	}

	private void Load(string key)
	{
		// Lines containing "//" anywhere are skipped. When a key repeats, the later row wins.
		if (m_rows == null)
		{
			m_rows = new Dictionary<string, string[]>();
			StringReader reader = new StringReader(ResourceManager.Singleton.LoadTextFile("Stages"));
			for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
			{
				if (line.Contains("//") || line.Trim().Length == 0)
				{
					continue;
				}
				// The split drops empty fields, so each column must hold a value or the later ones
				// shift left.
				string[] t = ResourceManager.loadTextDataFromString(line);
				m_rows[t[0]] = t;
			}
		}

		// A missing key throws KeyNotFoundException, a row shorter than 15 fields throws
		// IndexOutOfRangeException, and a non-number throws FormatException.
		string[] row = m_rows[key];
		IsStoryStage = int.Parse(row[1]);
		NotUnlockStoryFlag = int.Parse(row[2]);
		// The field must match a GameTarget member name exactly, since the parse is
		// case-sensitive.
		Target = (GameTarget)System.Enum.Parse(typeof(GameTarget), row[3]);
		StepLimit = int.Parse(row[4]);
		TimeLimit = int.Parse(row[5]);
		// StarScore takes as many numbers as the field holds, not a fixed three.
		StarScore = Numbers(row[6]);
		m_colors = Numbers(row[7]);
		int[] collect = Numbers(row[8]);
		// A fresh fixed-length array is filled from the front; for example, "0 5 2" gives 0, 5, 2
		// and zeros after. More numbers than the array's length throws ArgumentException.
		CollectCount = new int[CollectCount.Length];
		System.Array.Copy(collect, CollectCount, collect.Length);
		Nut1Count = int.Parse(row[9]);
		Nut2Count = int.Parse(row[10]);
		JellyWeight = int.Parse(row[11]);
		JellyStoneLayerWeight = int.Parse(row[12]);
		JellyCageWeight = int.Parse(row[13]);
		JellyChocolateWeight = int.Parse(row[14]);
	}

	private static int[] Numbers(string s)
	{
		// Numbers are separated only by spaces, and repeated spaces are ignored.
		string[] parts = s.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		int[] result = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			result[i] = int.Parse(parts[i]);
		}
		return result;
	}
}
