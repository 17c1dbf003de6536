/// <summary>
/// Portal display flag: Normal at 0, or Invisible.
/// </summary>
public enum PortalFlag
{
	Normal,
	Invisible
}
