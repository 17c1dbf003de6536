/// <summary>
/// Which dialog portrait is active: left, right, both or none.
/// </summary>
public enum ActiveHead
{
	Left,
	Right,
	Both,
	None
}
