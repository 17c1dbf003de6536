/// <summary>
/// States a block can be in, from Normal (0) to Eating (4).
/// </summary>
public enum BlockState
{
	Normal,
	Locked,
	Moving,
	MovingEnd,
	Eating
}
