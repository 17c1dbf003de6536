/// <summary>
/// A board cell; -1 marks it unavailable.
/// </summary>
public struct Position
{
	public int x;
	public int y;

	public void MakeItUnAvailable()
	{
		x = -1;
		y = -1;
	}
}
