/*
 * Contract for a JSON value that is at once a list and an ordered dictionary: type tests, typed
 * getters and setters, and serialization back to JSON text or into a JsonWriter.
 */
using System.Collections;
using System.Collections.Specialized;
using LitJson;

public interface IJsonWrapper : ICollection, IEnumerable, IList, IDictionary, IOrderedDictionary
{
	bool IsArray { get; }
	bool IsBoolean { get; }
	bool IsDouble { get; }
	bool IsInt { get; }
	bool IsLong { get; }
	bool IsObject { get; }
	bool IsString { get; }

	bool GetBoolean();
	double GetDouble();
	int GetInt();
	JsonType GetJsonType();
	long GetLong();
	string GetString();

	void SetBoolean(bool val);
	void SetDouble(double val);
	void SetInt(int val);
	void SetJsonType(JsonType type);
	void SetLong(long val);
	void SetString(string val);

	string ToJson();
	void ToJson(JsonWriter writer);
}
