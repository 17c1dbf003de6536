/// <summary>
/// Special block kinds on the board.
/// </summary>
public enum TSpecialBlock
{
	ESpecial_NormalPlus6,
	ESpecial_EatLineDir0,
	ESpecial_EatLineDir1,
	ESpecial_EatLineDir2,
	ESpecial_Bomb,
	ESpecial_EatAColor
}
