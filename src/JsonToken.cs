/// <summary>
/// JSON token kinds: object and array bounds, property names and value types.
/// </summary>
public enum JsonToken
	{
		None, 
		ObjectStart, 
		PropertyName, 
		ObjectEnd, 
		ArrayStart, 
		ArrayEnd, 
		Int, 
		Long, 
		Double, 
		String, 
		Boolean, 
		Null,
	}
