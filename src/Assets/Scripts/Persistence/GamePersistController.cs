/*
 * Saves the player to disk as JSON and restores it, and loads the server's game config into the
 * product, minigame, roulette, blog and album singletons. On save, GetGameStatusData copies
 * PlayerController's public fields into a GameStatusData by reflection, adds values kept in
 * properties, and JsonUtility writes the result; loading runs the same path in reverse through
 * SetGameStatusData. CopyFields and Convert call each other to turn nested objects into plain
 * data: dates become strings in one fixed format, enums become ints, and lists are rebuilt item by
 * item. LoadGameFromDisk resets the player first, then applies the save file, then any cached
 * config, then makes sure a uid exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Flat snapshot of the player that JsonUtility can serialize, which is why dates are strings and
/// enums are ints. Each field name must match a PlayerController field or an entry in renamed, or
/// CopyFields leaves it unset.
/// </summary>
[Serializable]
public class GameStatusData{
	public int id;
	public string uid;
	public string email;
	public string nick;
	public int coins;
	public int diamonds;
	public int exp;
	public string dateOfBirth;
	public bool noAds;
	public bool allMinigamesUnlocked;
	public bool allFoodUnlocked;
	public bool subscribed;
	/// <summary>
	/// Stored as an int and cast back to LOG_TYPE when loaded from disk.
	/// </summary>
	public int remoteLogLevel;
	public string gameCenterId;
	public string googlePlayId;
	public string pushToken;
	public string pushUserId;
	/// <summary>
	/// Written in dateFormat at save time; if ToDate cannot parse it, loading uses the current
	/// time, so no offline time is forwarded.
	/// </summary>
	public string saveDate;
	public List<DirtRoomData> dirtRoomsData;
	public StatusData status;
	public List<BoughtDiamondsData> boughtDiamonds;
	public List<BoughtCoinsData> boughtCoins;
	public List<BoughtClothesData> boughtClothes;
	public List<BoughtDecorationData> boughtDecoration;
	public List<BoughtFarmData> boughtFarm;
	public List<BoughtFoodData> boughtFood;
	public List<BoughtPotionsData> boughtPotions;
	public List<BoughtStickersPacksData > boughtStickersPacks;
	public List<BoughtIAPData> boughtIAPData;
	public List<int> clothesProductsNewChecked;
	public List<int> decorationProductsNewChecked;
	public List<CashTransactionsData> cashTransactions;	
	public List<MinigameStatusData> minigamesStatus;	
    public List<StickerStatusData> stickersStatus;
    public List<AlbumSheetStatusData> albumSheetsStatus;
	/// <summary>
	/// Not filled by CopyFields; GetGameStatusData converts it from DailyMissionController, and the
	/// controller's day is stored inside it.
	/// </summary>
	public DailyMissionData dailyMissionData;

	[Serializable]
	public class BoughtDiamondsData
	{
		public int id;
		public string boughtDate;
		public bool exportedToServer;
	}

	[Serializable]
	public class BoughtCoinsData
	{
		public int id;
		public string boughtDate;
		public bool exportedToServer;
	}

	[Serializable]
	public class BoughtClothesData
	{
		public int id;
		public string boughtDate;
		public bool equipped;
	}

	[Serializable]
	public class BoughtDecorationData
	{
		public int id;
		public string boughtDate;
		public bool equipped;
	}

	[Serializable]
	public class BoughtFarmData
	{
		public int id;
		public string boughtDate;
		public bool equipped;
	}

	[Serializable]
	public class BoughtFoodData
	{
		public int id;
		public int currentQuantity;
		public int cumulativeQuantity;
	}

	[Serializable]
	public class BoughtPotionsData
	{
		public int id;
		public int currentQuantity;
		public int cumulativeQuantity;
	}
		
	[Serializable]
	public class BoughtIAPData
	{
		public int id;
		public string boughtDate;
		public bool exportedToServer;
	}

	[Serializable]
	public class BoughtStickersPacksData
	{
		public int id;
		public int currentQuantity;
		public int cumulativeQuantity;
	}

	[Serializable]
	public class CashTransactionsData
	{
		public int type;
		public int coinsAmount;
		public int diamondsAmount;
		public string transactionDate;
		public bool exportedToServer;
	}

	[Serializable]
	public class MinigameStatusData
	{
		/// <summary>
		/// renamed pairs this with "id", so a source object that only has an id field still fills
		/// it.
		/// </summary>
		public int idMinigame;
		public int gamesPlayed;
		public int totalScoreEarned;
		public int totalCoinsEarned;
		public int globalRecordScore;
		public int dailyRecordScore;
		public int trophies;
		public int totalExp;
		public int level;
	}

    [Serializable]
    public class StickerStatusData
    {
        public int idSticker;
        public int quantity;
    }

    [Serializable]
    public class AlbumSheetStatusData
    {
        public int idAlbumSheet;
        public int timesBurned;
    }

	[Serializable]
	public class DailyMissionData
	{
		public string startDate;
		public int type;
		public int status;
		public int idMinigame;
		public int idFood;
		public int currentValue;
		public int valueToReach;
		public int day;
	}

	[Serializable]
	public class StatusData
	{
		public int currentRoom;
		public int hunger;
		public int happiness;
		public int energy;
		public int hygiene;	
		public bool isSick;
		public bool isSleeping;
		public int globalTrophies;
		public double expMultiplier;
		public int dailyMissionsCompleted;
		public int dailyMissionsCyclesCompleted;
	}

	[Serializable]
	public class DirtElementData
	{
		public int dirtElement;
		public int positionX;
		/// <summary>
		/// Whole numbers only; positions are cut from Vector2 floats when saving.
		/// </summary>
		public int positionY;
	}

	[Serializable]
	public class DirtRoomData
	{
		public int room;
		public List<DirtElementData> dirtElements;
		public List<int> spiderwebElements;
		public int percentageOfBgDirt;
		public string lastCleaned;
	}
};

// Keeps the player on disk as a GameStatusData JSON file and fills the game from the server's answers.
public static class GamePersistController {
	public const int REALSaveGameVersion = 1;
	/// <summary>
	/// Every stored date is written and parsed with this pattern in the invariant culture, so the
	/// device locale cannot change the text.
	/// </summary>
	const string dateFormat = "yyyy-MM-dd HH:mm:ss";
	// Where the player and the save data name one thing differently (both ways).
	static readonly Dictionary<string, string> renamed = new Dictionary<string, string> {
		{ "boughtIAP", "boughtIAPData" }, { "boughtIAPData", "boughtIAP" },
		{ "roomsDirtData", "dirtRoomsData" }, { "dirtRoomsData", "roomsDirtData" },
		{ "newProductsClothesChecked", "clothesProductsNewChecked" }, { "clothesProductsNewChecked", "newProductsClothesChecked" },
		{ "newProductsDecorationChecked", "decorationProductsNewChecked" }, { "decorationProductsNewChecked", "newProductsDecorationChecked" },
		{ "id", "idMinigame" }, { "idMinigame", "id" }
	};

	static string SaveFilePath() {
		return Path.Combine(Application.persistentDataPath, "gameStatus.json");
	}

	// The last config the server sent, kept beside the save for a start without connection.
	static string ConfigFilePath() {
		return Path.Combine(Application.persistentDataPath, "gameConfig.json");
	}

	public static void SaveGameToDisk() {
		// Replaces the whole previous save file on each call.
		File.WriteAllText(SaveFilePath(), JsonUtility.ToJson(GetGameStatusData()));
	}

	public static void LoadGameFromDisk() {
		// Resets the player to defaults first; fields the file leaves null are skipped by
		// CopyFields and keep these defaults.
		Singleton<PlayerController>.I.InitializeProperties();
		if (File.Exists(SaveFilePath())) {
			GameStatusData data = JsonUtility.FromJson<GameStatusData>(File.ReadAllText(SaveFilePath()));
			SetGameStatusData(data);
			GC.I().remoteLogLevel = (LOG_TYPE)data.remoteLogLevel;
			GC.I().saveDate = ToDate(data.saveDate);
			// The true flag and the saved time go to the life cycle, so stats advance by the time
			// spent away.
			Singleton<LifeCycleController>.I.ForwardFromSaveDate(GC.I().saveDate, true);
		}
		// The cached config is applied after the save, so offline starts still get products.
		if (File.Exists(ConfigFilePath())) {
			LoadGameConfig(JSONNode.Parse(File.ReadAllText(ConfigFilePath())));
		}
		// A uid is created only if neither defaults nor the save provided one.
		if (string.IsNullOrEmpty(Singleton<PlayerController>.I.uid)) {
			Singleton<PlayerController>.I.GenerateUID();
		}
	}

	public static void LoadGameStatusFromServer(JSONNode N) {
		// An empty node means the server holds no status, and the current player is kept. No reset
		// happens here, so int fields missing from the JSON arrive as 0 and overwrite the player.
		if (N.Count == 0) {
			return;
		}
		SetGameStatusData(JsonUtility.FromJson<GameStatusData>(N.ToString()));
	}

	public static void LoadGameConfigFromServer(JSONNode N) {
		// The raw node is cached before it is applied, so the next start without connection sees
		// the same config.
		File.WriteAllText(ConfigFilePath(), N.ToString());
		LoadGameConfig(N);
	}

	static void LoadGameConfig(JSONNode N) {
		// Typed sections go through JsonUtility; the ranking results, roulette prizes and blog
		// entries are read straight from the JSONNode below.
		GameConfigData config = JsonUtility.FromJson<GameConfigData>(N.ToString());
		ProductController products = Singleton<ProductController>.I;
		products.InitProducts();
		products.productsClothes = Products<ClothesObject>(config.clothesData);
		products.productsDecoration = Products<DecorationObject>(config.decorationData);
		products.productsFarm = Products<FarmObject>(config.farmData);
		products.productsFood = Products<FoodObject>(config.foodData);
		products.productsPotions = Products<PotionObject>(config.potionsData);
		products.productsIAP = Products<IAPObject>(config.iapData);
		products.productsStickersPacks = Products<StickersPackObject>(config.stickersPacksData);
		products.productsCoins = Products<CoinsObject>(config.coinsData);
		// rewardCoins and totalDiamonds are Price objects built from the matching config entry by
		// id, with coins as the first argument and diamonds as the second.
		products.productsCoins.ForEach(x => x.rewardCoins = new Price(config.coinsData.Find(c => c.id == x.id).rewardCoins, 0));
		products.productsDiamonds = Products<DiamondsObject>(config.diamondsData);
		products.productsDiamonds.ForEach(x => x.totalDiamonds = new Price(0, config.diamondsData.Find(d => d.id == x.id).totalDiamonds));
		// Runs only after every product list above has been assigned.
		products.FillNewProducts();

		MinigameDataController minigames = Singleton<MinigameDataController>.I;
		minigames.ResetSingleton();
		minigames.minigames = ListOf<MinigameObject>(config.minigamesData);
		minigames.trophiesPrizes = ListOf<MinigameDataController.TrophiesPrize>(config.minigameTrophyPrizesData);
		minigames.globalTrophiesPrizes = ListOf<MinigameDataController.GlobalTrophiesPrize>(config.minigameGlobalTrophyPrizesData);
		// Runs after the minigame list is set.
		minigames.LoadLevelData();
		foreach (JSONNode result in N["dailyRankingResults"].AsArray) {
			minigames.dailyRankingResults.Add(JsonUtility.FromJson<MinigameDataController.DailyRankingResult>(result.ToString()));
		}

		Singleton<RouletteController>.I.LoadFromJSON(N["roulettePrizesData"]);
		Singleton<BlogController>.I.LoadFromJSON(N["blogEntries"]);
		Singleton<AlbumController>.I.LoadFromConfig(config.stickersSheetData);
	}

	public static GameStatusData GetGameStatusData() {
		PlayerController player = Singleton<PlayerController>.I;
		GameStatusData data = new GameStatusData();
		// CopyFields reads only fields, so values the player keeps in properties (nick, coins,
		// diamonds, exp and the four status stats) are set by hand.
		CopyFields(player, data);
		data.nick = player.Nick;
		data.coins = player.Coins;
		data.diamonds = player.Diamonds;
		data.exp = player.Exp;
		data.status.hunger = player.status.Hunger;
		data.status.happiness = player.status.Happiness;
		data.status.energy = player.status.Energy;
		data.status.hygiene = player.status.Hygiene;
		data.remoteLogLevel = (int)GC.I().remoteLogLevel;
		data.saveDate = DateTime.Now.ToString(dateFormat, CultureInfo.InvariantCulture);
		// data.dirtRoomsData was built from roomsDirtData in the same order, so the indexes match.
		// A position of (3.9, -1.2) is saved as (3, -1), because the int cast truncates toward
		// zero.
		for (int i = 0; i < player.roomsDirtData.Count; i++) {
			for (int j = 0; j < player.roomsDirtData[i].dirtElements.Count; j++) {
				data.dirtRoomsData[i].dirtElements[j].positionX = (int)player.roomsDirtData[i].dirtElements[j].position.x;
				data.dirtRoomsData[i].dirtElements[j].positionY = (int)player.roomsDirtData[i].dirtElements[j].position.y;
			}
		}
		// Convert turns the mission's dates into strings and its enums into ints.
		data.dailyMissionData = (GameStatusData.DailyMissionData)Convert(Singleton<DailyMissionController>.I.currentMission, typeof(GameStatusData.DailyMissionData));
		data.dailyMissionData.day = Singleton<DailyMissionController>.I.day;
		return data;
	}

	static void SetGameStatusData(GameStatusData data) {
		PlayerController player = Singleton<PlayerController>.I;
		// Same two steps as GetGameStatusData in reverse: fields by reflection first, then
		// property setters.
		CopyFields(data, player);
		player.Nick = data.nick;
		player.Coins = data.coins;
		player.Diamonds = data.diamonds;
		player.Exp = data.exp;
		if (data.status != null) {
			player.status.Hunger = data.status.hunger;
			player.status.Happiness = data.status.happiness;
			player.status.Energy = data.status.energy;
			player.status.Hygiene = data.status.hygiene;
		}
		// Relies on CopyFields having just rebuilt player.roomsDirtData from the same data, so
		// every i, j index exists; positions are restored as whole numbers.
		for (int i = 0; data.dirtRoomsData != null && i < data.dirtRoomsData.Count; i++) {
			for (int j = 0; j < data.dirtRoomsData[i].dirtElements.Count; j++) {
				player.roomsDirtData[i].dirtElements[j].position = new Vector2(data.dirtRoomsData[i].dirtElements[j].positionX, data.dirtRoomsData[i].dirtElements[j].positionY);
			}
		}
		if (data.dailyMissionData != null) {
			// The reverse Convert parses the date strings with ToDate and casts the ints back to
			// enum values.
			Singleton<DailyMissionController>.I.currentMission = (DailyMissionObject)Convert(data.dailyMissionData, typeof(DailyMissionObject));
			Singleton<DailyMissionController>.I.day = data.dailyMissionData.day;
		}
	}

	static List<T> ListOf<T>(IList list) {
		// A null list becomes an empty List<T>. A list that is already List<T> is returned as the
		// same instance; otherwise each item is rebuilt with CopyFields.
		return (List<T>)Convert(list ?? new List<T>(), typeof(List<T>));
	}

	static List<T> Products<T>(IList list) where T : ProductObject {
		List<T> products = ListOf<T>(list);
		for (int i = 0; i < products.Count; i++) {
			// ListOf keeps the order, so item i of the result matches item i of the source, and
			// each source item must be a ProductData.
			GameConfigData.ProductData data = (GameConfigData.ProductData)list[i];
			products[i].price = new Price(data.coinsPrice, data.diamondsPrice);
		}
		return products;
	}

	// Copies the public fields of the same name (or renamed), converting dates, enums and lists of items on the way.
	static void CopyFields(object from, object to) {
		foreach (FieldInfo field in to.GetType().GetFields()) {
			string otherName;
			FieldInfo source = from.GetType().GetField(field.Name);
			if (source == null && renamed.TryGetValue(field.Name, out otherName)) {
				source = from.GetType().GetField(otherName);
			}
			// Readonly fields are skipped. A null result leaves the target's current value, but
			// value-type fields are never null, so they always overwrite.
			object value = source == null || field.IsInitOnly ? null : Convert(source.GetValue(from), field.FieldType);
			if (value != null) {
				field.SetValue(to, value);
			}
		}
	}

	static object Convert(object value, Type type) {
		// A value that already fits the target type is passed through unchanged, not copied.
		if (value == null || type.IsInstanceOfType(value)) {
			return value;
		}
		// Any DateTime becomes a dateFormat string before the target type is checked.
		if (value is DateTime) {
			return ((DateTime)value).ToString(dateFormat, CultureInfo.InvariantCulture);
		}
		if (type == typeof(DateTime)) {
			return ToDate(value as string);
		}
		if (type.IsEnum) {
			// Maps an int to the enum member with that value, for example 2 to the member numbered
			// 2.
			return Enum.ToObject(type, value);
		}
		if (value is Enum) {
			return System.Convert.ToInt32(value);
		}
		if (type == typeof(bool) && value is int) {
			// Only 0 maps to false; 5 maps to true.
			return (int)value != 0;
		}
		if (value is IList) {
			// The target type must be a generic list with a parameterless constructor, and its
			// single type argument decides how each item is converted.
			IList list = (IList)Activator.CreateInstance(type);
			foreach (object item in (IList)value) {
				list.Add(Convert(item, type.GetGenericArguments()[0]));
			}
			return list;
		}
		// Mismatched primitives and strings, or targets without a parameterless constructor, give
		// null, which makes CopyFields skip the field. For example, a double sent to an int field
		// returns null, and the int keeps its value.
		if (value.GetType().IsPrimitive || value is string || type.GetConstructor(Type.EmptyTypes) == null) {
			return null;
		}
		// Any other object is rebuilt as the target type by copying its fields recursively.
		object converted = Activator.CreateInstance(type);
		CopyFields(value, converted);
		return converted;
	}

	static DateTime ToDate(string date) {
		DateTime result;
		// A null string or one not in dateFormat falls back to the current time instead of
		// throwing.
		return DateTime.TryParseExact(date, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.Now;
	}
}
