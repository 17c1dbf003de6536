/// <summary>
/// Package categories UI, Icon and Model, numbered 0 to 2.
/// </summary>
internal enum ByPackageEnum
{
	ByPackage_UI,
	ByPackage_Icon,
	ByPackage_Model
}
