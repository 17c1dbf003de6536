/*
 * Gives every test a fresh game. Each constructor points GAME_DATA_DIR at a new temp folder,
 * resets the engine, puts back the static fields recorded on the first construction, and clears
 * the cloud handlers. Tests run one at a time because they share these statics.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a clean PlayerPrefs folder, a fresh engine and the game's statics as at start.
/// </summary>
public abstract class GameTest
{
	static List<(FieldInfo field, object value)> s_statics;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game").FullName);
		if (s_statics == null)
			s_statics = Snapshot();
		Engine.Reset();
		foreach (var (field, value) in s_statics)
			field.SetValue(null, Copy(value));
		KiiCorp.Cloud.Storage.Kii.ClearHandlers();
	}

	/// <summary>
	/// Static constructors run before reading, so the recorded values are the initial ones. Const
	/// and readonly fields are left out and not set back. Generic definitions are skipped, as their
	/// statics need type arguments.
	/// </summary>
	static List<(FieldInfo, object)> Snapshot()
	{
		var list = new List<(FieldInfo, object)>();
		foreach (var type in typeof(GameObject).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
				continue;
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly)
					list.Add((field, Copy(field.GetValue(null))));
		}
		return list;
	}

	/// <summary>
	/// Arrays are cloned, and collections are rebuilt through a constructor taking the old one,
	/// such as List&lt;T&gt;(IEnumerable&lt;T&gt;). Without such a constructor, and for any other
	/// value, the same reference is kept.
	/// </summary>
	static object Copy(object value)
	{
		if (value is Array array)
			return array.Clone();
		if (value is ICollection)
		{
			try { return Activator.CreateInstance(value.GetType(), value); }
			catch (Exception) { }
		}
		return value;
	}

	/// <summary>Runs engine frames for the given seconds.</summary>
	protected static void Run(float seconds) => Engine.Run(seconds);
}
