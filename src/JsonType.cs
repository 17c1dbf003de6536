/// <summary>
/// Kinds of JSON value; None takes 0, the enum's default.
/// </summary>
public enum JsonType
	{
		None, 
		Object, 
		Array, 
		String, 
		Int, 
		Long, 
		Double, 
		Boolean
	}
