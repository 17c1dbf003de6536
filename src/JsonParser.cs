/// <summary>
/// Internal class that declares no members.
/// </summary>
internal class JsonParser
{
}
