// Stand-in for the Mimitos game server: keeps players and what they send (memory + a JSON file) and answers the game's ServerController.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.WebUtilities;

const string DateFormat = "yyyy-MM-dd HH:mm:ss";
var app = WebApplication.Create(args);
// Started by the tests: stop when their process ends and closes our standard input.
if (Environment.GetEnvironmentVariable("MIMITOS_SERVER_STOP_ON_EOF") == "1")
	new Thread(() => { Console.In.ReadToEnd(); Environment.Exit(0); }) { IsBackground = true }.Start();
string catalogue = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "catalogue.json"));
string stateDir = Environment.GetEnvironmentVariable("MIMITOS_SERVER_DATA") ?? DefaultStateDir();
string stateFile = Path.Combine(stateDir, "players.json");
Directory.CreateDirectory(stateDir);
var json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
var players = File.Exists(stateFile) ? JsonSerializer.Deserialize<List<Player>>(File.ReadAllText(stateFile), json) : new List<Player>();
var cat = JsonNode.Parse(catalogue);
var trophyPrizes = cat["minigameTrophyPrizesData"].AsArray();
var globalPrizes = cat["minigameGlobalTrophyPrizesData"].AsArray();
var blogLikes = cat["blogEntries"].AsArray().ToDictionary(e => (int)e["id"], e => (int)e["likes"]);
// 1x1 transparent PNG, for the blog images the game downloads.
byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

app.MapGet("/", () => "Mimitos server stand-in");
app.MapGet("/images/{name}", (string name) => Results.File(png, "image/png"));

Post("login", r => {
	Player p = players.Find(x => x.uid == r.F("uid"));
	if (p == null) {
		p = new Player { id = players.Count == 0 ? 1 : players.Max(x => x.id) + 1, uid = r.F("uid"), created = Now() };
		players.Add(p);
	}
	p.nick = r.F("nick") ?? p.nick;
	var reply = JsonNode.Parse(catalogue).AsObject();
	reply["settings"]["NEXT_DAILY_RANKINGS"] = Unix(DateTime.UtcNow.Date.AddDays(1));
	reply["settings"]["NEXT_SUBSCRIPTION_PRIZES"] = Unix(DateTime.UtcNow.Date.AddDays(7 - ((int)DateTime.UtcNow.DayOfWeek + 6) % 7));
	reply["serverTime"] = Unix(DateTime.UtcNow);
	reply["currentDailyEvent"] = new JsonObject { ["id"] = Today() };
	DateTime created = DateTime.ParseExact(p.created, DateFormat, CultureInfo.InvariantCulture);
	reply["player"] = new JsonObject {
		["id"] = p.id, ["remoteLogLevel"] = p.remoteLogLevel, ["lastConnection"] = p.lastConnection ?? "",
		["initialPackDateFrom"] = p.created, ["initialPackDateTo"] = created.AddDays(3).ToString(DateFormat, CultureInfo.InvariantCulture),
		["forceSyncronizeGame"] = p.save != null && r.F("id") == "0" ? 1 : 0
	};
	foreach (JsonNode e in reply["blogEntries"].AsArray()) {
		int id = (int)e["id"];
		e["likes"] = blogLikes[id] + players.Count(x => x.liked.Contains(id));
		e["liked"] = p.liked.Contains(id) ? 1 : 0;
		e["imageURL"] = ((string)e["imageURL"]).Replace("{server}", r.url);
	}
	reply["dailyRankingResults"] = new JsonArray(p.daily.Keys.Select(Key).Where(k => k.ev < Today() && k.ev > p.notifiedEvent)
		.Select(k => (JsonNode)new JsonObject {
			["idMinigame"] = k.mg, ["position"] = Position(p, k.ev, k.mg), ["trophies"] = Trophies(p, k.ev, k.mg),
			["dailyRecordScore"] = p.daily[k.ev + ":" + k.mg], ["notified"] = 0 }).ToArray());
	p.lastConnection = Now();
	return reply.ToJsonString();
}, true);
Post("loadGame", r => r.p.save?.ToJsonString() ?? "{}");
Post("saveGame", r => {
	r.p.save = JsonNode.Parse(r.F("save"));
	Keep(r);
	return "-200020"; // the game's WWWController.RETURN_CODES.SAVE_GAME_OK
});
Post("remoteLog", r => {
	File.AppendAllText(Path.Combine(stateDir, "remote.log"), r.p.id + " " + r.F("logs") + "\n");
	return "1";
});
Post("dailyRecord", r => r.p.daily.GetValueOrDefault(Today() + ":" + r.F("idMinigame")).ToString());
Post("serverTime", r => Json(new { serverTime = Unix(DateTime.UtcNow) }));
Post("updateMinigameStatus", r => {
	int mg = int.Parse(r.F("idMinigame")), score = int.Parse(r.F("score"));
	string key = Today() + ":" + mg;
	r.p.daily[key] = Math.Max(r.p.daily.GetValueOrDefault(key), score);
	r.p.records[mg] = Math.Max(r.p.records.GetValueOrDefault(mg), Math.Max(score, int.Parse(r.F("globalRecordScore") ?? "0")));
	Keep(r);
	return Json(new { currentIdDailyEvent = Today() });
});
Post("dailyRanking", r => {
	string key = Today() + ":" + r.F("idMinigame");
	return Json(players.Where(x => x.daily.ContainsKey(key)).OrderByDescending(x => x.daily[key]).ThenBy(x => x.id).Take(50)
		.Select(x => new { x.id, x.nick, x.level, dailyRecordScore = x.daily[key], x.idsProductClothes }));
});
Post("minigameGlobalRanking", r => {
	int mg = int.Parse(r.F("idMinigame"));
	return Json(players.Where(x => x.records.ContainsKey(mg)).OrderByDescending(x => x.records[mg]).ThenBy(x => x.id).Take(50)
		.Select(x => new { x.id, x.nick, x.level, globalRecordScore = x.records[mg], x.idsProductClothes }));
});
Post("globalRanking", r => Json(players.Select(x => new { x.id, x.nick, x.level, globalTrophies = GlobalTrophies(x), x.idsProductClothes })
	.OrderByDescending(x => x.globalTrophies).ThenBy(x => x.id).Take(50)));
Post("trophies", r => Json(new {
	globalTrophies = GlobalTrophies(r.p),
	minigameTrophies = r.p.daily.Keys.Select(Key).GroupBy(k => k.mg)
		.Select(g => new { idMinigame = g.Key, trophies = g.Sum(k => Trophies(r.p, k.ev, k.mg)) })
}));
Post("globalTrophiesPrize", r => {
	int i = Prize(r.p);
	return i < 0 ? "null" : Json(new { id = i + 1, coinsPrize = 0, stickersPackId = (int)globalPrizes[i]["idStickersPack"],
		stickersPackAmount = (int)globalPrizes[i]["amount"], type = "GLOBAL_TROPHIES_PRIZE" });
});
Post("earnGlobalTrophiesPrize", r => {
	if (Prize(r.p) + 1 != int.Parse(r.F("prizeId"))) return null;
	r.p.earnedPrizes.Add(int.Parse(r.F("prizeId")));
	return "1";
});
Post("dailyRankingsNotified", r => { r.p.notifiedEvent = Today() - 1; return "1"; });
Post("feedback", r => {
	File.AppendAllText(Path.Combine(stateDir, "feedback.log"), r.p.id + " " + r.F("deviceInfo") + r.F("text") + "\n");
	return "1";
});
Post("blogView", r => { r.p.viewed.Add(int.Parse(r.F("entryId"))); return "1"; });
Post("blogLike", r => {
	int id = int.Parse(r.F("entryId"));
	r.p.liked.Remove(id);
	if (r.F("liked") == "1") r.p.liked.Add(id);
	return "1";
});
Post("blogSubscription", r => { r.p.subscribedFrom.Add(int.Parse(r.F("entryId"))); return "1"; });

app.Run();

// Each call: form fields in the body, the player by id and uid; a null answer is a refused call.
void Post(string path, Func<Req, string> handler, bool login = false) => app.MapPost("/" + path, async (HttpContext c) => {
	var form = QueryHelpers.ParseQuery(await new StreamReader(c.Request.Body).ReadToEndAsync());
	var r = new Req(form, null, c.Request.Scheme + "://" + c.Request.Host + "/");
	lock (players) {
		r = r with { p = players.Find(x => x.id.ToString() == r.F("id") && x.uid == r.F("uid")) };
		if (r.p == null && !login) return Results.Unauthorized();
		string answer = handler(r);
		File.WriteAllText(stateFile, JsonSerializer.Serialize(players, json));
		return answer == null ? Results.BadRequest() : Results.Text(answer, "application/json");
	}
});

void Keep(Req r) {
	r.p.nick = r.F("nick") ?? r.p.nick;
	r.p.level = int.Parse(r.F("level") ?? r.p.level.ToString());
	r.p.idsProductClothes = r.F("idsProductClothes") ?? r.p.idsProductClothes;
}
string Json(object o) => JsonSerializer.Serialize(o);
string Now() => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
int Unix(DateTime utc) => (int)new DateTimeOffset(utc, TimeSpan.Zero).ToUnixTimeSeconds();
int Today() => (int)(DateTime.UtcNow.Date - DateTime.UnixEpoch).TotalDays;
(int ev, int mg) Key(string k) {
	string[] parts = k.Split(':');
	return (int.Parse(parts[0]), int.Parse(parts[1]));
}
int Position(Player p, int ev, int mg) {
	string key = ev + ":" + mg;
	return 1 + players.Count(x => x.daily.TryGetValue(key, out int s) && (s > p.daily[key] || s == p.daily[key] && x.id < p.id));
}
int Trophies(Player p, int ev, int mg) {
	if (ev >= Today()) return 0;
	int pos = Position(p, ev, mg);
	var prize = trophyPrizes.FirstOrDefault(t => (int)t["positionFrom"] <= pos && pos <= (int)t["positionTo"]);
	return prize == null ? 0 : (int)prize["trophies"];
}
int GlobalTrophies(Player p) => p.daily.Keys.Select(Key).Sum(k => Trophies(p, k.ev, k.mg));
int Prize(Player p) {
	int trophies = GlobalTrophies(p);
	for (int i = 0; i < globalPrizes.Count; i++)
		if ((int)globalPrizes[i]["reachedTrophies"] < trophies && !p.earnedPrizes.Contains(i + 1)) return i;
	return -1;
}
string DefaultStateDir() {
	for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
		if (File.Exists(Path.Combine(d.FullName, "server.csproj"))) return Path.Combine(d.FullName, "data", "state");
	return Path.Combine(AppContext.BaseDirectory, "data", "state");
}

record Req(Dictionary<string, Microsoft.Extensions.Primitives.StringValues> form, Player p, string url) {
	public string F(string key) => form.TryGetValue(key, out var v) ? v.ToString() : null;
}

class Player {
	public int id, level = 1, remoteLogLevel, notifiedEvent;
	public string uid, nick = "", created, lastConnection, idsProductClothes = "";
	public JsonNode save;
	public Dictionary<string, int> daily = new();
	public Dictionary<int, int> records = new();
	public List<int> earnedPrizes = new(), liked = new(), viewed = new(), subscribedFrom = new();
}
