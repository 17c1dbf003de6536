/*
 * Delegates that write a value to a LitJson JsonWriter, untyped and generic.
 */
using LitJson;
internal delegate void ExporterFunc(object obj, JsonWriter writer);
public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
