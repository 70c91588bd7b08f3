using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using SimpleJSON;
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
		Environment.SetEnvironmentVariable("MIMITOS_SERVER", null);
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

	// Runs frames until done, giving the server stand-in real time to answer.
	protected static void Until(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done()) {
			Assert.True(clock.ElapsedMilliseconds < 10000, "timed out");
			Engine.Step(1f / 30f);
			Thread.Sleep(2);
		}
	}

	// A player logged in on the server stand-in with its catalogue, as LoadingScene leaves it.
	protected static void Login(string nick = "Mimitos")
	{
		ServerStandIn.Start();
		GamePersistController.LoadGameFromDisk();
		PlayerController.I.uid = Guid.NewGuid().ToString("N");
		PlayerController.I.Nick = nick;
		string answer = null;
		ServerController.I.Login(ok => answer = ok, null);
		Until(() => answer != null);
		JSONNode n = JSON.Parse(answer);
		GamePersistController.LoadGameConfigFromServer(n);
		PlayerController.I.id = n["player"]["id"].AsInt;
		UnityEngine.Advertisements.Advertisement.Initialize("mimitos");
	}

	protected static T Live<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	public virtual void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
