/// <summary>
/// Condition values InArray through Value, numbered 0 to 4.
/// </summary>
internal enum Condition
{
	InArray,
	InObject,
	NotAProperty,
	Property,
	Value
}
