/*
 * Runs the game against a real HTTP endpoint. Each test points MIMITOS_SERVER at a launched
 * server, at a port where nothing listens, or at a one-shot HttpListener. It then restarts the app
 * through LoadingScene on a saved account and waits with Until for scenes, modals or callbacks.
 * Servers launched with their own data folder are seeded with players.json before they start.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game against its server: cloud save, a server that is down, the remote log.
public class ServerTests : GameTest
{
	// The app started again on a game saved by the player with this account.
	static void StartSaved(string uid, int id)
	{
		// Writes the local save with only these account fields changed.
		SavedGame(p => {
			p.uid = uid;
			p.id = id;
		});
		SceneManager.LoadScene("LoadingScene");
	}

	// A local address where nothing listens.
	static string FreeUrl()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		// The port is released right away, so requests to it are refused.
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		return "http://127.0.0.1:" + port + "/";
	}

	// The app installed again knows only its account (uid, id 0): the server asks it to load the cloud save (forceSyncronizeGame).
	[Fact]
	public void TheCloudSaveBringsCoinsItemsAndNeedsBackAfterTheLocalSaveIsDeleted()
	{
		Login();
		PlayerController player = PlayerController.I;
		player.Coins = 4321;
		player.boughtFood.Add(new BoughtFoodObject { id = 2, currentQuantity = 3, cumulativeQuantity = 3 });
		player.status.Hunger = 1234;
		player.status.Hygiene = 2345;
		string saved = null;
		ServerController.I.SaveGameOnCloud(ok => saved = ok, null);
		// The cloud save must finish before the local save is written and then deleted.
		Until(() => saved != null);
		GC.I().Save();

		// Deleting gameStatus.json and rebuilding the world leaves only the cloud copy to restore
		// from.
		File.Delete(Path.Combine(dataPath, "gameStatus.json"));
		NewWorld();
		StartSaved(player.uid, 0);
		Until(() => Scene == "MainScene");

		player = PlayerController.I;
		Assert.Equal(4321, player.Coins);
		Assert.Equal(3, player.boughtFood.Find(x => x.id == 2).currentQuantity);
		Assert.Equal(1234, player.status.Hunger);
		Assert.Equal(2345, player.status.Hygiene);
	}

	[Fact]
	public void WhenTheServerIsDownTheCallsErrorRunsAndTheServerErrorModalReconnects()
	{
		Environment.SetEnvironmentVariable("MIMITOS_SERVER", FreeUrl());
		StartSaved("down", 7);
		LoadingSceneController loading = Live<LoadingSceneController>();
		// Waits for both the maintenance modal and the connection error modal.
		Until(() => UnityEngine.Object.FindObjectsOfType<ModalPanel>().Length == 2);

		ModalPanel[] modals = UnityEngine.Object.FindObjectsOfType<ModalPanel>();
		Assert.Contains(modals, m => m.title.text == "SERVERS ON MAINTENANCE");
		ModalPanel error = Assert.Single(modals, m => m.title.text == "Connection error");
		Assert.Equal("Reconnect", error.button1Text.text);
		bool failed = false;
		// A later call while the server is down runs its error callback without opening a third
		// modal.
		ServerController.I.GetServerTime(null, e => failed = true);
		Until(() => failed);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ModalPanel>().Length);
		error.button1.onClick.Invoke();
		Run(0.1f);
		Assert.Equal("LoadingScene", Scene);
		// Reconnect reloads LoadingScene with a new controller, not the one already running.
		Assert.NotSame(loading, Live<LoadingSceneController>());
	}

	// A server on maintenance answers its code: the call's answer is not used and the modal sends to LoadingScene.
	[Fact]
	public void AServerOnMaintenanceShowsItsModalAndTheAnswerIsNotUsed()
	{
		string url = FreeUrl();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		// Answers only the first request, with the maintenance error code as its whole body.
		server.GetContextAsync().ContinueWith(t => {
			byte[] code = Encoding.UTF8.GetBytes(((int)WWWController.ERROR_CODES.MAINTENANCE_MODE).ToString());
			t.Result.Response.OutputStream.Write(code, 0, code.Length);
			t.Result.Response.Close();
		});
		Environment.SetEnvironmentVariable("MIMITOS_SERVER", url);
		SceneManager.LoadScene("MainScene");
		bool used = false;
		ServerController.I.GetServerTime(ok => used = true);
		Until(() => Live<ModalPanel>() != null);
		server.Stop();

		Assert.Equal("Maintenance", Live<ModalPanel>().title.text);
		Run(0.5f);
		// Half a second later the success callback still has not run.
		Assert.False(used);
		Live<ModalPanel>().button1.onClick.Invoke();
		Run(0.1f);
		Assert.Equal("LoadingScene", Scene);
	}

	[Fact]
	public void ALoggedExceptionReachesTheServerOnlyWhenThePlayersRemoteLogLevelAsksForIt()
	{
		string data = Directory.CreateTempSubdirectory("mimitos-server-").FullName, log = Path.Combine(data, "remote.log");
		// The server is seeded with one player, uid watched and id 1, whose remoteLogLevel of 1
		// the game reads as LOG_TYPE.ERROR.
		File.WriteAllText(Path.Combine(data, "players.json"), "[{\"id\": 1, \"uid\": \"watched\", \"remoteLogLevel\": 1, \"created\": \"2026-01-01 00:00:00\"}]");
		Environment.SetEnvironmentVariable("MIMITOS_SERVER", ServerStandIn.Launch(data));

		StartSaved("unwatched", 0);
		Until(() => Scene == "MainScene");
		// An exception logged during the unwatched session must never reach the remote log.
		Run(5);
		Debug.LogException(new Exception("unwatched boom"));

		StartSaved("watched", 1);
		Until(() => Scene == "MainScene");
		Assert.Equal(LOG_TYPE.ERROR, GC.I().remoteLogLevel);
		// This exception is logged as soon as MainScene opens, before the five-second run, and
		// must still be sent.
		Debug.LogException(new Exception("early boom"));
		Run(5);
		Debug.LogError("plain error");
		// The file is polled until the later error appears in it. Its text starts with "1 ",
		// matching the watched player's id.
		Until(() => File.Exists(log) && File.ReadAllText(log).Contains("plain error"));
		string sent = File.ReadAllText(log);
		Assert.StartsWith("1 ", sent);
		Assert.Contains("early boom", sent);
		Assert.DoesNotContain("unwatched", sent);
	}

	// Yesterday's daily ranking, computed by the server, comes with the login for the results popup.
	[Fact]
	public void YesterdaysDailyRankingResultComesWithTheLogin()
	{
		string data = Directory.CreateTempSubdirectory("mimitos-server-").FullName;
		// Yesterday as a count of days since the Unix epoch in UTC. On day 20000 this is 19999,
		// and the score key becomes "19999:1".
		int yesterday = (int)(DateTime.UtcNow.Date - DateTime.UnixEpoch).TotalDays - 1;
		File.WriteAllText(Path.Combine(data, "players.json"), "[{\"id\": 1, \"uid\": \"ranked\", \"created\": \"2026-01-01 00:00:00\", \"daily\": {\"" + yesterday + ":1\": 500}}]");
		Environment.SetEnvironmentVariable("MIMITOS_SERVER", ServerStandIn.Launch(data));

		StartSaved("ranked", 1);
		Until(() => Scene == "MainScene");
		// Yesterday's 500 score comes back as a single result at position 1 with 10 trophies.
		MinigameDataController.DailyRankingResult result = Assert.Single(MinigameDataController.I.dailyRankingResults);
		Assert.Equal(1, result.position);
		Assert.Equal(10, result.trophies);
		Assert.Equal(500, result.dailyRecordScore);
	}
}
