/// <summary>
/// Stage goals: clear or eat jelly, bring fruit down, reach a score, collect.
/// </summary>
public enum GameTarget
{
	ClearJelly,
	BringFruitDown,
	GetScore,
	Collect,
	EatJelly
}
