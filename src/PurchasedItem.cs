/// <summary>
/// Pre-game items; each name is also the item's sprite name. None marks items that are not pre-game.
/// </summary>
public enum PurchasedItem
{
	None,
	ItemPreGame_AddEatColor,
	ItemPreGame_AddStep,
	ItemPreGame_ExtraScore,
	ItemPreGame_PlusTime
}
