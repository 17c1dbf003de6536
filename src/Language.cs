/// <summary>
/// Languages Chinese, English and Chinese_th, numbered 0 to 2.
/// </summary>
public enum Language
{
	Chinese,
	English,
	Chinese_th
}
