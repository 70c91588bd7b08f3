/*
 * Wraps each server call as a named action posted to the base URL plus that name, with the
 * response text handed to onOk or onError. Each public method only picks the action, the quiet
 * flag and its field pairs; Send builds the form body and starts a WWWController coroutine on this
 * component, so results arrive only through the callbacks. Saving and minigame updates also attach
 * the nick, level and a comma list of equipped clothes ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class ServerController : Singleton<ServerController>
{
	/// <summary>
	/// Used when the MIMITOS_SERVER environment variable is empty or absent.
	/// </summary>
	const string DEFAULT_SERVER_URL = "http://127.0.0.1:5080/";

	public void Login(UnityAction<string> onOk, UnityAction<string> onError)
	{
		Send("login", onOk, onError, false, "nick", PlayerController.I.Nick);
	}

	public void LoadGame(UnityAction<string> onOk, UnityAction<string> onError)
	{
		Send("loadGame", onOk, onError, false);
	}

	public void SaveGameOnCloud(UnityAction<string> onOk, UnityAction<string> onError)
	{
		// The save is the game status data serialised with JsonUtility.
		Send("saveGame", onOk, onError, false, "save", JsonUtility.ToJson(GamePersistController.GetGameStatusData()),
			"nick", PlayerController.I.Nick, "level", PlayerController.I.Level.ToString(), "idsProductClothes", EquippedClothes());
	}

	public void RemoteDebugLog(string logs, UnityAction<string> onOk = null, UnityAction<string> onError = null)
	{
		Send("remoteLog", onOk, onError, true, "logs", logs);
	}

	public void GetDailyRecord(int idMinigame, UnityAction<string> onOk, UnityAction<string> onError = null)
	{
		Send("dailyRecord", onOk, onError, false, "idMinigame", idMinigame.ToString());
	}

	public void GetServerTime(UnityAction<string> onOk, UnityAction<string> onError = null)
	{
		Send("serverTime", onOk, onError, false);
	}

	public void UpdateMinigameStatus(MinigameStatus status, UnityAction<string> onOk, UnityAction<string> onError = null)
	{
		// Sends the minigame's current score, games played, global record and total experience
		// along with the player's nick, level and equipped clothes.
		Send("updateMinigameStatus", onOk, onError, false, "idMinigame", status.id.ToString(), "score", status.GetCurrentScore().ToString(),
			"gamesPlayed", status.gamesPlayed.ToString(), "globalRecordScore", status.globalRecordScore.ToString(), "totalExp", status.totalExp.ToString(),
			"nick", PlayerController.I.Nick, "level", PlayerController.I.Level.ToString(), "idsProductClothes", EquippedClothes());
	}

	public void LoadMinigameDailyRanking(int idMinigame, UnityAction<string> onOk, UnityAction<string> onError = null)
	{
		Send("dailyRanking", onOk, onError, false, "idMinigame", idMinigame.ToString());
	}

	public void LoadMinigameGlobalRanking(int idMinigame, UnityAction<string> onOk, UnityAction<string> onError = null)
	{
		Send("minigameGlobalRanking", onOk, onError, false, "idMinigame", idMinigame.ToString());
	}

	public void LoadGlobalRanking(UnityAction<string> onOk, UnityAction<string> onError = null)
	{
		Send("globalRanking", onOk, onError, false);
	}

	public void GetTrophies(UnityAction<string> onOk, UnityAction<string> onError = null)
	{
		Send("trophies", onOk, onError, false);
	}

	public void GetGlobalTrophiesPrize(UnityAction<string> onOk, UnityAction<string> onError = null)
	{
		Send("globalTrophiesPrize", onOk, onError, false);
	}

	public void EarnGlobalTrophiesPrize(int prizeId, UnityAction<string> onOk, UnityAction<string> onError = null)
	{
		Send("earnGlobalTrophiesPrize", onOk, onError, true, "prizeId", prizeId.ToString());
	}

	public void SetMinigamesDailyRankingsResultsAsNotified()
	{
		// Both callbacks are null, so the response is not handled here.
		Send("dailyRankingsNotified", null, null, true);
	}

	public void SendFeedback(string deviceInfo, string text, UnityAction<string> onOk = null, UnityAction<string> onError = null)
	{
		Send("feedback", onOk, onError, true, "deviceInfo", deviceInfo, "text", text);
	}

	public void SetBlogNewView(int entryId, UnityAction<string> onOk = null, UnityAction<string> onError = null)
	{
		Send("blogView", onOk, onError, true, "entryId", entryId.ToString());
	}

	public void SetBlogNewLike(int entryId, int liked, UnityAction<string> onOk = null, UnityAction<string> onError = null)
	{
		Send("blogLike", onOk, onError, false, "entryId", entryId.ToString(), "liked", liked.ToString());
	}

	public void SetBlogNewSubscription(int entryId, UnityAction<string> onOk = null, UnityAction<string> onError = null)
	{
		Send("blogSubscription", onOk, onError, true, "entryId", entryId.ToString());
	}

	string GetServerURL()
	{
		string url = Environment.GetEnvironmentVariable("MIMITOS_SERVER");
		if (string.IsNullOrEmpty(url)) {
			url = DEFAULT_SERVER_URL;
		}
		// A base URL without a trailing slash gets one, so the action name joins as a path
		// segment.
		return url.EndsWith("/") ? url : url + "/";
	}

	private string EquippedClothes()
	{
		// Ids of bought clothes whose Equipped() is true, joined with commas, for example 3,17; an
		// empty string when nothing is worn.
		return string.Join(",", PlayerController.I.boughtClothes.FindAll(x => x.Equipped()).Select(x => x.id.ToString()).ToArray());
	}

	// Posts the player's id and uid plus the given name/value pairs as a form; the answer text goes to onOk.
	private void Send(string action, UnityAction<string> onOk, UnityAction<string> onError, bool quiet, params string[] fields)
	{
		// id is written as it is, while uid and every field value are percent-escaped; a null uid
		// or value becomes an empty string.
		StringBuilder body = new StringBuilder("id=" + PlayerController.I.id + "&uid=" + Uri.EscapeDataString(PlayerController.I.uid ?? string.Empty));
		// Fields are read as name/value pairs; the i + 1 bound drops a trailing name that has no
		// value.
		for (int i = 0; i + 1 < fields.Length; i += 2) {
			body.Append("&" + fields[i] + "=" + Uri.EscapeDataString(fields[i + 1] ?? string.Empty));
		}
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/x-www-form-urlencoded";
		// The quiet flag from each public method is passed through; it is true for remote logs,
		// feedback, prize claims, blog views and subscriptions, and for marking daily rankings as
		// notified.
		StartCoroutine(new WWWController().Load(GetServerURL() + action, Encoding.UTF8.GetBytes(body.ToString()), headers, onOk, onError, false, quiet));
	}
}
