using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh data folder, a clean world and the scene table.
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath;

	protected GameTest()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "mimitos-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Environment.SetEnvironmentVariable("MIMITOS_DATA", dataPath);
		Environment.SetEnvironmentVariable("MIMITOS_OFFLINE", null);
		Engine.Reset();
		ResetSingletons();
		SceneTable.Register();
	}

	// Singleton<T> keeps static state per T: a new world starts without it.
	protected static void ResetSingletons()
	{
		foreach (Type t in typeof(Singleton<>).Assembly.GetTypes()) {
			for (Type b = t.BaseType; b != null; b = b.BaseType) {
				if (b.IsGenericType && b.GetGenericTypeDefinition().Name.StartsWith("Singleton")) {
					foreach (FieldInfo f in b.GetFields(BindingFlags.Static | BindingFlags.NonPublic)) {
						if (f.FieldType == typeof(bool)) f.SetValue(null, false);
						else if (!f.IsInitOnly && f.FieldType != typeof(object)) f.SetValue(null, null);
					}
				}
			}
		}
	}

	protected static void Run(float seconds) => Engine.Run(seconds, 30f);

	protected static T Live<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	public virtual void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
