/// <summary>
/// Delegates that convert an input value, untyped or from TJson to TValue.
/// </summary>
internal delegate object ImporterFunc(object input);
public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
