/// <summary>
/// English is 0 and Chinese 1 here, the reverse of the Language enum's order.
/// </summary>
internal enum LanguageType
{
	English,
	Chinese
}
