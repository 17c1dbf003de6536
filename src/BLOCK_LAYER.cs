/// <summary>
/// Block layer numbers with explicit, non-contiguous values 2, 3, 4 and 6.
/// </summary>
public enum BLOCK_LAYER
{
	BLOCK = 2,
	BLOCK_ADD_COLOR = 3,
	BLOCK_FOREST = 4,
	BLOCK_COUNT_DOWN = 6
}
