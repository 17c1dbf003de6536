/// <summary>
/// Frozen-animation states of a block: none, idle, frozen, unfrozen.
/// </summary>
internal enum BLOCK_FROZE_ANIMATION_STATUS
{
	NONE,
	IDLE,
	FROZEN,
	UNFROZEN
}
