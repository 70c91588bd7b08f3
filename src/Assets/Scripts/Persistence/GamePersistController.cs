using System;
using System.Collections.Generic;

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
	public int remoteLogLevel;
	public string gameCenterId;
	public string googlePlayId;
	public string pushToken;
	public string pushUserId;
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
	[Serializable]
	public class DirtRoomData2
	{
		public int room;
		public List<DirtElementData> dirtElements;
		public List<int> spiderwebElements;
		public int percentageOfBgDirt;
		public string lastCleaned;
	}
};
