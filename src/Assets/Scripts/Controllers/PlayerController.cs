/*
 * Holds the single player profile (currencies, experience, status meters, owned products and
 * progress lists), which other controllers and the Bought* records reach through
 * Singleton<PlayerController>.I. InitializeProperties builds a fresh profile, including the level
 * table that Level, AddExp and GetLevelForCustomExp look up. Coins, diamonds and experience are
 * each stored beside a check value and read back as 0 when the two disagree. AddExp scales gains
 * by a multiplier drawn from owned clothes and decorations. When a level threshold is crossed,
 * LevelUp records newly unlocked ids, saves, and opens the account scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Plugins;

public class PlayerController : Singleton<PlayerController> {
	
	/// <summary>
	/// Multipliers for the check fields: each setter stores value times its constant, and each
	/// getter returns 0 unless the stored value times the constant still equals the check. Int
	/// overflow wraps the same way on both sides, so large values still match.
	/// </summary>
	const int coinsChkValue = 453;
	const int diamondsChkValue = 226;
	const int expChkValue = 192;
	const int levelChkValue = 501;

	public const int MAX_STATUS_VALUE = 10000;
	public string uid;
	private int coins;
	private int coinsChk;
	private int diamonds;
	private int diamondsChk;
	private int exp;
	private int expChk;
	public int id;
	private string nick;
	public string email;
	public DateTime dateOfBirth;
	public bool noAds;
	public bool allMinigamesUnlocked;
	public bool allFoodUnlocked;
	public bool subscribed;
	public string pushToken;
	public string pushUserId;
	public string gameCenterId;
	public string googlePlayId;
	public string countryCode;

	public Status status;

	/// <summary>
	/// Built by LoadLevelData with one entry for each level from 2 through 101; the entry for level
	/// L spans the experience from reaching L-1 up to reaching L.
	/// </summary>
	public List<LevelData> levelData;
	public List<BoughtDiamondsObject> boughtDiamonds;
	public List<BoughtClothesObject> boughtClothes;
	public List<BoughtDecorationObject> boughtDecoration;
	public List<BoughtFoodObject> boughtFood;
	public List<BoughtPotionObject> boughtPotions;
	public List<BoughtIAPObject> boughtIAP;
	public List<BoughtCoinsObject> boughtCoins;
	public List<BoughtStickersPackObject> boughtStickersPacks;
	public List<BoughtFarmObject> boughtFarm;
	public List<Monster> discoveredMonster;

	public List<CashTransaction> cashTransactions;
	public List<MinigameStatus> minigamesStatus;

	public List<AlbumSheetStatus> albumSheetsStatus;
	public List<StickerStatus> stickersStatus;
	public List<DirtRoomData> roomsDirtData;
	public List<PendingPrize> pendingPrizes;

	public List<int> newProductsClothesChecked;
	public List<int> newProductsDecorationChecked;

	[NonSerialized]
	public CharacterAnimationController characterAnimationController;

	[NonSerialized]
	public CharacterController characterController;

	/// <summary>
	/// Resets the profile to new-player defaults. levelData is rebuilt first so that Level lookups
	/// work. Currencies and experience are set through their properties so each check field is
	/// written with its value, and all four meters start at the maximum.
	/// </summary>
	public void InitializeProperties() {
		id = 0;
		email = string.Empty;
		nick = "Mimitos";
		levelData = new List<LevelData> ();
		LoadLevelData ();
		Coins = 1000;
		Diamonds = 10;
		Exp = 0;
		dateOfBirth = DateTime.Now;
		noAds = false;
		pushToken = string.Empty;
		pushUserId = string.Empty;
		gameCenterId = string.Empty;
		googlePlayId = string.Empty;
		status = new Status ();
		status.Energy = MAX_STATUS_VALUE;
		status.Hunger = MAX_STATUS_VALUE;
		status.Happiness = MAX_STATUS_VALUE;
		status.Hygiene = MAX_STATUS_VALUE;
		status.currentRoom = ROOM.DINNINGROOM;
		status.isPlaying = false;
		status.currentCharacterStatus = CHARACTER_STATUS.NORMAL;
		boughtDiamonds = new List<BoughtDiamondsObject> ();
		boughtClothes = new List<BoughtClothesObject> ();
		boughtDecoration = new List<BoughtDecorationObject> ();
		boughtFarm = new List<BoughtFarmObject> ();
		boughtFood = new List<BoughtFoodObject> ();
		boughtPotions = new List<BoughtPotionObject> ();
		boughtIAP = new List<BoughtIAPObject> ();
		boughtCoins = new List<BoughtCoinsObject> ();
		boughtStickersPacks = new List<BoughtStickersPackObject> ();
		boughtFarm = new List<BoughtFarmObject> ();
		cashTransactions = new List<CashTransaction> ();
		minigamesStatus = new List<MinigameStatus> ();
		albumSheetsStatus = new List<AlbumSheetStatus> ();
		stickersStatus = new List<StickerStatus> ();
		roomsDirtData = new List<DirtRoomData>();
		pendingPrizes = new List<PendingPrize> ();
		newProductsClothesChecked = new List<int> ();
		newProductsDecorationChecked = new List<int>();

		// Adds the entries returned by LoadDefaultValues for kitchen, dining room, bathroom and
		// bedroom.
		DirtRoomData kitchenDirtData = new DirtRoomData ();
		roomsDirtData.Add (kitchenDirtData.LoadDefaultValues (ROOM.KITCHEN));
		DirtRoomData dinningRoomDirtData = new DirtRoomData ();
		roomsDirtData.Add (dinningRoomDirtData.LoadDefaultValues (ROOM.DINNINGROOM));
		DirtRoomData bathroomDirtData = new DirtRoomData ();
		roomsDirtData.Add (bathroomDirtData.LoadDefaultValues (ROOM.BATHROOM));
		DirtRoomData bedroomDirtData = new DirtRoomData ();
		roomsDirtData.Add (bedroomDirtData.LoadDefaultValues (ROOM.BEDROOM));

		countryCode = "OTHER";
	}

	/// <summary>
	/// Grants every product flagged byDefault through CashTransactionsController, with
	/// GameController.isSaving held true for the whole loop and cleared afterwards. For decorations
	/// the last argument is true only when a bought entry with that id already exists; clothes
	/// always pass true.
	/// </summary>
	public void BuyDefaultProducts() {
		GameController.isSaving = true;

		foreach (DecorationObject item in Singleton<ProductController>.I.productsDecoration.FindAll(x => x.byDefault == true)) {
			if (boughtDecoration.Find (x => x.id == item.id) != null) {
				Singleton<CashTransactionsController>.I.BuyDecoration (item, true, false, true);
			} else {
				Singleton<CashTransactionsController>.I.BuyDecoration(item, true, false, false);
			}
		}
		foreach (ClothesObject item in Singleton<ProductController>.I.productsClothes.FindAll(x => x.byDefault == true)) {
			Singleton<CashTransactionsController>.I.BuyClothes(item, true, false, true);
		}

		GameController.isSaving = false;
	}

	public class LevelData {
		public int level;
		public int startExpForLevel;
		public int totalExpForLevel;
		public int expForLevel;
	}

	/// <summary>
	/// Builds levels 2..101 from a running sum: level 2 needs 50, and each later step is
	/// (int)(previous step ^ 1.0115) + 25. Trace: for level 3 the step is 52 + 25 = 77, start 50,
	/// total 127; for level 4 it is 80 + 25 = 105, start 127, total 232. Entries sit at index level
	/// - 2, so the previous entry is levelData[i - 3].
	/// </summary>
	private void LoadLevelData() {
		int sum = 0;
		for (int i = 2; i <= 101; i++) {
			LevelData lvlData = new LevelData ();
			lvlData.level = i;
			if (i == 2) {
				lvlData.totalExpForLevel = 50;
				lvlData.expForLevel = 50;
				lvlData.startExpForLevel = 0;
			} else {
				lvlData.expForLevel = (int)Mathf.Pow(levelData[i-3].expForLevel, 1.0115f) + 25;
				lvlData.startExpForLevel = levelData [i - 3].totalExpForLevel;
				lvlData.totalExpForLevel += lvlData.expForLevel;
			}
			sum += lvlData.expForLevel;
			lvlData.totalExpForLevel = sum;
			levelData.Add (lvlData);
		}
	}

	public LevelData GetLevelData(int level) {
		return levelData.Find (x => x.level == level);
	}

	/// <summary>
	/// Uses the same mapping as Level for any experience value: take the entry whose [start, total)
	/// range holds it and subtract one, with a floor of 1 but no cap at 60. Example: 60 falls in
	/// level 3's range [50, 127), giving 2.
	/// </summary>
	public int GetLevelForCustomExp(int customExp) {
		int retVal = levelData.Find (x => x.totalExpForLevel > customExp && x.startExpForLevel <= customExp).level -1;

		if (retVal < 1) {
			retVal = 1;
		}
		return retVal;
	}

	public class Status {
		public ROOM currentRoom;
		public CHARACTER_STATUS currentCharacterStatus;

		public int simulatedHunger;
		private int hunger;
		public int simulatedHappiness;
		private int happiness;
		public int simulatedEnergy;
		private int energy;
		public int simulatedHygiene;
		private int hygiene;
		public bool isSick;
		public bool isPlaying;
		public bool isSleeping;

		public int globalTrophies;
		private double expMultiplier;

		public int dailyMissionsCompleted;
		public int dailyMissionsCyclesCompleted;

		public int Hunger {
			get {
				return hunger;
			}
			set {
				hunger = Mathf.Clamp (value, 0, MAX_STATUS_VALUE);
			}
		}

		public int Happiness {
			get {
				return happiness;
			}
			set {
				happiness = Mathf.Clamp (value, 0, MAX_STATUS_VALUE);
			}
		}

		public int Energy {
			get {
				return energy;
			}
			set {
				energy = Mathf.Clamp (value, 0, MAX_STATUS_VALUE);
			}
		}

		public int Hygiene {
			get {
				return hygiene;
			}
			set {
				hygiene = Mathf.Clamp (value, 0, MAX_STATUS_VALUE);
			}
		}

		/// <summary>
		/// Returns 1 plus the expMultiplier field of every owned clothing and decoration product,
		/// read by reflection and unboxed as double; a clothing item at 0.1 plus a decoration at
		/// 0.25 gives 1.35.
		/// </summary>
		public double ExpMultiplier {
			get {
				double retVal = 1;

				if (Singleton<PlayerController>.I.boughtClothes != null) {
					foreach (BoughtClothesObject item in Singleton<PlayerController>.I.boughtClothes) {
						retVal += (double)item.GetProductObject().GetType().GetField("expMultiplier").GetValue(item.GetProductObject());
					}
				}
				if (Singleton<PlayerController>.I.boughtDecoration != null) {
					foreach (BoughtDecorationObject item in Singleton<PlayerController>.I.boughtDecoration) {
						retVal += (double)item.GetProductObject().GetType().GetField("expMultiplier").GetValue(item.GetProductObject());
					}
				}
				return retVal;
			}
		}

		/// <summary>
		/// Integer mean of the four meters, truncated: 10000, 9999, 9999 and 9999 sum to 39997,
		/// giving 9999.
		/// </summary>
		public int GetAVGStatus() {
			return (hunger + hygiene + happiness + energy)/4;
		}
	}

	/// <summary>
	/// Picks the lowest meter by strict comparison in the order energy, hunger, hygiene, happiness,
	/// so ties go to the earlier one and all meters at the maximum give ENERGY.
	/// </summary>
	public STATUS_PARAMETER GetMinCharacterStatus() {
		float auxMin = PlayerController.MAX_STATUS_VALUE;
		STATUS_PARAMETER retVal = STATUS_PARAMETER.ENERGY;
		if (auxMin > status.Energy) {
			auxMin = status.Energy;
			retVal = STATUS_PARAMETER.ENERGY;
		}
		if (auxMin > status.Hunger) {
			auxMin = status.Hunger;
			retVal = STATUS_PARAMETER.HUNGER;
		}
		if (auxMin > status.Hygiene) {
			auxMin = status.Hygiene;
			retVal = STATUS_PARAMETER.HYGIENE;
		}
		if (auxMin > status.Happiness) {
			retVal = STATUS_PARAMETER.HAPPINESS;
		}
		return retVal;
	}

	/// <summary>
	/// Starts from the lowest meter (energy gives TIRED, hunger HUNGRY, happiness or hygiene SAD),
	/// and later checks override it. A lowest meter above 2000 gives HAPPY if happiness exceeds
	/// 7000, else NORMAL. Otherwise ANGRY applies when hunger, hygiene and happiness are all below
	/// 2000, else SICK when isSick. Above 6000 gives EXCELLENT, and sleeping gives SLEEP over all
	/// of these. Example: all at 5000 with happiness 8000 yields HAPPY.
	/// </summary>
	public CHARACTER_STATUS GetCharacterStatus() {
		CHARACTER_STATUS retVal = CHARACTER_STATUS.NORMAL;
		float auxMin = PlayerController.MAX_STATUS_VALUE;
		switch (GetMinCharacterStatus ()) {
		case STATUS_PARAMETER.ENERGY:
			retVal = CHARACTER_STATUS.TIRED;
			auxMin = status.Energy;
			break;
		case STATUS_PARAMETER.HUNGER:
			retVal = CHARACTER_STATUS.HUNGRY;
			auxMin = status.Hunger;
			break;
		case STATUS_PARAMETER.HAPPINESS:
			retVal = CHARACTER_STATUS.SAD;
			auxMin = status.Happiness;
			break;
		case STATUS_PARAMETER.HYGIENE:
			retVal = CHARACTER_STATUS.SAD;
			auxMin = status.Hygiene;
			break;
		}
		if (auxMin > 2000) {
			if (status.Happiness > 7000) {
				retVal = CHARACTER_STATUS.HAPPY;
			} else {
				retVal = CHARACTER_STATUS.NORMAL;
			}
		} else if(status.Hunger < 2000 && status.Hygiene < 2000 && status.Happiness < 2000) {
			retVal = CHARACTER_STATUS.ANGRY;
		} else if (status.isSick) {
			retVal = CHARACTER_STATUS.SICK;
		}
		if (auxMin > 6000) {
			retVal = CHARACTER_STATUS.EXCELLENT;
		}
		if (status.isSleeping) {
			retVal = CHARACTER_STATUS.SLEEP;
		}
		return retVal;
	}

	public int Exp { 
		get {
			if (exp * expChkValue == expChk) {
				return exp;
			} else {
				return 0;
			}
		}
		set {
			exp = value;
			expChk = value * expChkValue;
		}
	}

	/// <summary>
	/// Uses the same range lookup as GetLevelForCustomExp but clamps the result to 1..60, even
	/// though the table reaches 101.
	/// </summary>
	public int Level {
		get { 
			int retVal = levelData.Find (x => x.totalExpForLevel > Exp && x.startExpForLevel <= Exp).level-1;
			return Mathf.Clamp (retVal, 1, 60);
		}
	}

	public int Coins {
		get {
			if (coins * coinsChkValue == coinsChk) {
				return coins;
			} else {
				return 0;
			}
		}
		set {
			coins = value;
			coinsChk = value * coinsChkValue;
		}
	}

	public int Diamonds {
		get {
			if (diamonds * diamondsChkValue == diamondsChk) {
				return diamonds;
			} else {
				return 0;
			}
		}
		set {
			diamonds = value;
			diamondsChk = value * diamondsChkValue;
		}
	}

	public string Nick {
		get {
			return nick;
		}
		set {
			nick = value;
		}
	}

	/// <summary>
	/// Logs the caller's name from stack frame 1 and stops at level 60. It optionally scales the
	/// gain by status.ExpMultiplier with truncation and ignores results of zero or less; at a
	/// multiplier of 1.35, a gain of 10 becomes 13.
	/// </summary>
	public void AddExp(int expToAdd, bool applyMultiplier = true) {
		var stackTrace = new System.Diagnostics.StackTrace();
		Debug.LogWarning ("Adding " + expToAdd + " exp from " + stackTrace.GetFrame(1).GetMethod().Name);
		if (Level == 60) {
			return;
		}
		int aux = Level;
		if (applyMultiplier) {
			expToAdd = (int)(status.ExpMultiplier * expToAdd);
		}
		if (expToAdd > 0) {
			// The next level's entry holds the total needed to reach it. Exp is written before
			// LevelUp, which reads the new Level, and LevelUp runs once even if one gain passes
			// several levels.
			if (Exp + expToAdd >= GetLevelData (aux + 1).totalExpForLevel) {
				aux++;
				Exp += expToAdd;
				LevelUp ();
			} else {
				Exp += expToAdd;
			}
		}
	}

	/// <summary>
	/// Appends to GC.I()'s lists the ids of food, decorations, clothes and minigames whose
	/// levelRequired equals the new Level, skipping ids already present. It then saves and, after a
	/// 0.1 second DOTween delay, loads PlayerAccountScene with "levelUp".
	/// </summary>
	private void LevelUp() {
		GC.I().newFood.AddRange(Singleton<ProductController>.I.productsFood
			.FindAll(x => x.levelRequired == Level).Select(x => x.id)
			.Where(p1 => !GC.I().newFood.Any(p2 => p2 == p1)));
		GC.I().newDecorations.AddRange(Singleton<ProductController>.I.productsDecoration
			.FindAll(x => x.levelRequired == Level).Select(x => x.id)
			.Where(p1 => !GC.I().newDecorations.Any(p2 => p2 == p1)));
		GC.I().newClothes.AddRange(Singleton<ProductController>.I.productsClothes
			.FindAll(x => x.levelRequired == Level).Select(x => x.id)
			.Where(p1 => !GC.I().newClothes.Any(p2 => p2 == p1)));
		GC.I().newMinigames.AddRange(Singleton<MinigameDataController>.I.minigames
			.FindAll (x => x.levelRequired == Level).Select (x => x.id)
			.Where(p1 => !GC.I().newMinigames.Any(p2 => p2 == p1)));
		GC.I().Save ();

		DOVirtual.DelayedCall(0.1F, delegate {
			SceneLoader.I.Load("PlayerAccountScene", "levelUp", "1");
		});
	}

	public void GenerateUID() {
		uid = Util.GetNewUID(1024);
	}

	public class AlbumSheetStatus {
		public int idAlbumSheet;
		public int timesBurned;
	}

	public class StickerStatus {
		public int idSticker;
		public int quantity;
	}

	public class PendingPrize {
		public int id;
		public int coinsPrize;
		public int diamondsPrize;
		public int stickersPackId;
		public int stickersPackAmount;
		public string type;
	}

}
