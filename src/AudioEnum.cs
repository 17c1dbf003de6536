/// <summary>
/// Names each sound effect the game can play, from bombs and drops to eight combo levels;
/// Audio_None takes value 0, the enum's default.
/// </summary>
public enum AudioEnum
{
	Audio_None,
	Audio_Bomb,
	Audio_Drop,
	Audio_Eat,
	Audio_EatWenXiang,
	Audio_Plus6Eat,
	Audio_EatColor,
	Audio_MoveFailed,
	Audio_itemBirth,
	Audio_Jelly,
	Audio_Line1,
	Audio_Stone,
	Audio_Cage,
	Audio_Chocolate,
	Audio_Only5StepLeft,
	Audio_Only15SecLeft,
	Audio_StepEnd,
	Audio_TimeEnd,
	Audio_EatNut,
	Audio_NutDropDown,
	Audio_Combo1,
	Audio_Combo2,
	Audio_Combo3,
	Audio_Combo4,
	Audio_Combo5,
	Audio_Combo6,
	Audio_Combo7,
	Audio_Combo8
}
