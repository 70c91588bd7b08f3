using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh data folder, a clean world and the scene table.
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath;

	protected GameTest()
	{
		// A fresh folder per test, so no save is carried from one test to the next.
		dataPath = Path.Combine(Path.GetTempPath(), "mimitos-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Environment.SetEnvironmentVariable("MIMITOS_DATA", dataPath);
		// Cleared because a test may set these, as the continue test sets MIMITOS_OFFLINE.
		Environment.SetEnvironmentVariable("MIMITOS_OFFLINE", null);
		Environment.SetEnvironmentVariable("MIMITOS_SERVER", null);
		NewWorld();
	}

	// A new app start on the same data folder.
	protected static void NewWorld()
	{
		Engine.Reset();
		ResetSingletons();
		SceneTable.Register();
	}

	// Singleton<T> keeps static state per T: a new world starts without it.
	static void ResetSingletons()
	{
		// Every type with a Singleton generic base anywhere in its chain.
		foreach (Type t in typeof(Singleton<>).Assembly.GetTypes()) {
			for (Type b = t.BaseType; b != null; b = b.BaseType) {
				if (b.IsGenericType && b.GetGenericTypeDefinition().Name.StartsWith("Singleton")) {
					foreach (FieldInfo f in b.GetFields(BindingFlags.Static | BindingFlags.NonPublic)) {
						// Flags go back to false and instances to null. Readonly and object-typed
						// fields are left as they are.
						if (f.FieldType == typeof(bool)) f.SetValue(null, false);
						else if (!f.IsInitOnly && f.FieldType != typeof(object)) f.SetValue(null, null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Steps at 30 frames a second.
	/// </summary>
	protected static void Run(float seconds) => Engine.Run(seconds, 30f);

	protected static string Scene => SceneManager.GetActiveScene().name;

	/// <summary>
	/// Reads the file on disk, so asserts see what was saved and not what is held in memory.
	/// </summary>
	protected GameStatusData Saved() => JsonUtility.FromJson<GameStatusData>(File.ReadAllText(Path.Combine(dataPath, "gameStatus.json")));

	// A message as the engine or a library sends it (a trigger, a collision, a click on a collider, a callback).
	protected static void Send(Component target, string message, params object[] args)
	{
		// Non-public handlers are found too. A misspelt name gives null here and throws.
		target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}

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

	// A player logged in on the server stand-in with its catalogue, daily mission and default products, as LoadingScene leaves it.
	protected static void Login(string nick = "Mimitos")
	{
		ServerStandIn.Start();
		GC.I().Load();
		PlayerController.I.uid = Guid.NewGuid().ToString("N");
		PlayerController.I.Nick = nick;
		string answer = null;
		ServerController.I.Login(ok => answer = ok, null);
		Until(() => answer != null);
		JSONNode n = JSON.Parse(answer);
		GamePersistController.LoadGameConfigFromServer(n);
		PlayerController.I.id = n["player"]["id"].AsInt;
		UnityEngine.Advertisements.Advertisement.Initialize("mimitos");
		DailyMissionController.I.ManageDailyMission();
		PlayerController.I.BuyDefaultProducts();
	}

	protected static void Enter(string scene, string key = null, string value = null)
	{
		SceneLoader.I.Load(scene, key, value);
		// A tenth of a second lets the requested scene finish loading.
		Run(0.1f);
	}

	// A game saved with the intro viewed and the tutorial over, then the app started again.
	protected static void SavedGame(Action<PlayerController> setup)
	{
		GC.I().Load();
		setup(PlayerController.I);
		GC.I().introViewed = true;
		GC.I().currentTutorialStep = GameController.TUTORIAL_STEP.NONE;
		GC.I().Save();
		// The next Load must read the save back from disk.
		NewWorld();
	}

	protected static T Live<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	public virtual void Dispose()
	{
		Engine.Reset();
		// Only an IOException is ignored; other failures still fail the test.
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
