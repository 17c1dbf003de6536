/// <summary>
/// Grid layers; GRID_LAYER1 is set to 5, so GRID_PORTAL_OR_FRUITEXIT is 6.
/// </summary>
public enum GRID_LAYER
{
	GRID_BACK,
	GRID_LAYER4,
	GRID_lAYER_SHINE,
	GRID_LAYER1 = 5,
	GRID_PORTAL_OR_FRUITEXIT
}
