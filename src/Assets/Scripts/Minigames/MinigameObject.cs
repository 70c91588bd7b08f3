/*
 * Plain data record describing one minigame entry, with public fields only and no behavior, plus a
 * nested list of coin prize entries keyed by score ranges.
 */
using System.Collections.Generic;

public class MinigameObject
{
    public int id;
    public string nameKey;
    public string descriptionKey;
    public string imageName;
    public int levelRequired;
    public int scoreForExp;
    public int order;
    public bool isNew;
    public bool isComingSoon;
    public bool available;
    public List<CoinPrize> coinsPrizes;

    public class CoinPrize
    {
        public int scoreFrom;
        public int scoreTo;
        public float scoreForCoin;
    }
}
