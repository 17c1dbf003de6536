/// <summary>
/// Grid cell properties as single-bit values, so several combine with OR, e.g. Jelly | Stone = 34.
/// </summary>
public enum GridFlag
{
	GenerateCap = 1,
	Jelly = 2,
	JellyDouble = 4,
	Birth = 8,
	NotGenerateCap = 16,
	Stone = 32,
	Cage = 64,
	Chocolate = 128,
	FruitExit = 256,
	Portal = 512,
	PortalStart = 1024,
	PortalEnd = 2048,
	MoveAble = 4096,
	Iron = 8192,
	CantResort = 16384
}
