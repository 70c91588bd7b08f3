/*
 * Holds game configuration as plain public-field classes marked Serializable so a serializer can
 * fill them from stored data. The root object keeps one list per category, and nested classes
 * describe each record. Clothes, coins, decoration, farm, diamonds, food, IAP, potion and
 * sticker-pack records extend ProductData and inherit its id, name key, image, flags and prices.
 * Minigame, prize, sticker-sheet and roulette records stand alone. There is no behaviour or
 * validation here, so ranges and meanings are kept by the code that fills and reads these lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameConfigData
{
    /// <summary>
    /// Any list can be null or empty if the source data leaves it out; readers should allow for
    /// that.
    /// </summary>
    public List<MinigameData> minigamesData;
    public List<MinigameTrophyPrizeData> minigameTrophyPrizesData;
    public List<MinigameGlobalTrophyPrizeData> minigameGlobalTrophyPrizesData;
    public List<ClothesData> clothesData;
    public List<CoinsData> coinsData;
    public List<DecorationData> decorationData;
    public List<FarmData> farmData;
    public List<DiamondsData> diamondsData;
    public List<FoodData> foodData;
    public List<IAPData> iapData;
    public List<PotionData> potionsData;
    public List<StickersPackData> stickersPacksData;
    public List<StickersSheetData> stickersSheetData;
    public List<RoulettePrizeData> roulettePrizesData;

    [Serializable]
    public class MinigameData
    {
        public int id;
        public string nameKey;
        public string descriptionKey;
        public string imageName;
        public int levelRequired;
        public int scoreForExp;
        public int order;
        /// <summary>
        /// These three flags are ints here, unlike the bool isNew and available in ProductData, so
        /// readers compare them as numbers.
        /// </summary>
        public int isNew;
        public int isComingSoon;
        public int available;
        /// <summary>
        /// Holds score bands for this minigame; each band gives its own scoreForCoin rate.
        /// </summary>
        public List<MinigameCoinsPrizeData> coinsPrizes;
    }

    [Serializable]
    public class MinigameCoinsPrizeData
    {
        /// <summary>
        /// Nothing here checks that scoreFrom is at most scoreTo or that bands do not overlap or
        /// leave gaps.
        /// </summary>
        public int scoreFrom;
        public int scoreTo;
        public float scoreForCoin;
    }

    [Serializable]
    public class MinigameTrophyPrizeData
    {
        /// <summary>
        /// Position bounds are plain ints with no ordering check, in the same way as the score
        /// bands.
        /// </summary>
        public int positionFrom;
        public int positionTo;
        public int trophies;
    }

    [Serializable]
    public class MinigameGlobalTrophyPrizeData
    {
        public int reachedTrophies;
        /// <summary>
        /// Holds a plain int id; these classes do no lookup or existence check against other lists.
        /// </summary>
        public int idStickersPack;
        public int amount;
    }

    /// <summary>
    /// Base for the shop-style records, so every subclass shares one id, name key, image, flags and
    /// two prices.
    /// </summary>
    [Serializable]
    public class ProductData
    {
        public int id;
        public string nameKey;
        public string imageName;
        public bool isOffer;
        public bool isNew;
        public bool available;
        public int coinsPrice;
        public int diamondsPrice;
    }

    [Serializable]
    public class ClothesData : ProductData
    {
        public int levelRequired;
        public string slotName;
        public string attachmentName;
        public double expMultiplier;
        public string type;
        public bool byDefault;
    }

    [Serializable]
    public class CoinsData : ProductData
    {
        public int rewardCoins;
        public int plusPercentage;
    }

    [Serializable]
    public class DecorationData : ProductData
    {
        public string locationRoom;

        public int levelRequired;
        public double expMultiplier;

        public string type;
        public bool byDefault;
    }

    [Serializable]
    public class FarmData : ProductData
    {
        public double expMultiplier;
        public string slotName;
        public string attachmentName;
        public bool byDefault;

        public int levelRequired;

        public int capacity;

        public float timeSpawn;
    }

    [Serializable]
    public class DiamondsData : ProductData
    {
        public string providerName;
        public int plusPercentage;
        public bool isBestDeal;
        public bool isPopular;
        public int totalDiamonds;
    }

    [Serializable]
    public class FoodData : ProductData
    {
        public bool payWithVideo;
        public int hunger;
        public int tasty;
        public int xp;
        public int levelRequired;
        public bool isDrinkable;
        /// <summary>
        /// Nested object serialized inline with the food record rather than linked by id.
        /// </summary>
        public ShelfData shelf;
    }

    [Serializable]
    public class ShelfData
    {
        public int id;
        public int section;
    }

    [Serializable]
    public class IAPData : ProductData
    {
        public string providerName;
        public bool isConsumable;
    }

    [Serializable]
    public class PotionData : ProductData
    {
        public string descriptionKey;
    }

    [Serializable]
    public class StickersPackData : ProductData
    {
        public int coinsMin;
        public int coinsMax;
        public int commonAmount;
        public int specialAmount;
        public int uniqueAmount;
    }

    [Serializable]
    public class StickersSheetData
    {
        public int id;
        public int rewardCoins;
        public int rewardDiamonds;
        public string imageName;
        public int rewardClothesId;
        /// <summary>
        /// Stickers nest inside their sheet, and each one also stores idSheet; nothing here keeps
        /// the two in agreement.
        /// </summary>
        public List<StickerData> stickers;
    }

    [Serializable]
    public class StickerData
    {
        public int id;
        public int quality;
        public string nameKey;
        public string imageName;
        public int idSheet;
    }

    [Serializable]
    public class RoulettePrizeData
    {
        public int id;
        public int coinsPrize;
        public int diamondsPrize;
        /// <summary>
        /// Each chance is a separate int, and nothing here requires the values to sum to any total.
        /// </summary>
        public int chance;
    }
}
