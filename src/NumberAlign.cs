/// <summary>
/// Horizontal alignment for numbers: left, right or center.
/// </summary>
public enum NumberAlign
{
	Left,
	Right,
	Center
}
