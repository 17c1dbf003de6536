/// <summary>
/// Collect targets: seven colors, three line bombs, a bomb and a color bomb.
/// </summary>
public enum CollectType
{
	Collor1,
	Collor2,
	Collor3,
	Collor4,
	Collor5,
	Collor6,
	Collor7,
	Line0Bomb,
	Line1Bomb,
	Line2Bomb,
	Bomb,
	EatColorBomb
}
