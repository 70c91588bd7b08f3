/*
 * Holds minigame entries, trophy prize tables, daily ranking results and a generated experience
 * table, and answers lookups over them. LoadLevelData must run before GetLevelData or
 * GetLevelForCustomExp, because both read the levelData list it builds. ResetSingleton empties the
 * minigame and prize lists in place but leaves levelData as built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using System.Linq;


public class MinigameDataController : Singleton<MinigameDataController>
{
    
    public List<DailyRankingResult> dailyRankingResults;

    public class TrophiesPrize
    {
        public int positionFrom;
        public int positionTo;
        public int trophies;
    }

    public class GlobalTrophiesPrize
    {
        public int reachedTrophies;
        public int idStickersPack;
        public int amount;
    }

    public class LevelData
    {
        public int level;
        public Price reward;
        public long startExpForLevel;
        public long totalExpForLevel;
        public long expForLevel;
    }
    
    public List<LevelData> levelData;

    public class DailyRankingResult
    {
        public int idMinigame;
        public int position;
        public int trophies;
        public int dailyRecordScore;
        public int notified;
    }

    public List<MinigameObject> minigames;
    public List<TrophiesPrize> trophiesPrizes;
    public List<GlobalTrophiesPrize> globalTrophiesPrizes;
    
    public MinigameObject GetMinigamesById(int id)
    {
        return minigames.Find(x => x.id == id);
    }
    
    public override void ResetSingleton()
    {
        if(minigames != null)
        {
            minigames.Clear();
        }
        if(trophiesPrizes != null)
        {
            trophiesPrizes.Clear();
        }
        if(globalTrophiesPrizes != null)
        {
            globalTrophiesPrizes.Clear();
        }
        dailyRankingResults = new List<DailyRankingResult>();
    }   

    /// <summary>
    /// Builds entries for levels 2 to 101, each holding the experience needed to reach that level
    /// from the one before and the running total. Because the list starts at level 2,
    /// levelData[i-3] is the previous entry and levelData[i-4] the one before that. For example,
    /// level 4 gets 100 + 200/3 (66) + 100 = 266 exp, starting at 300 and totalling 566, and 100 +
    /// 120/4 + 25 = 155 coins.
    /// </summary>
    public void LoadLevelData()
    {
        levelData = new List<LevelData>();
        long total = 0;
        for(int i = 2; i <= 101; i++)
        {
            //the amount of money and exp to get to the next level from here
            LevelData data = new LevelData();
            data.level = i;
            if(i == 2)
            {
                data.totalExpForLevel = 100;
                data.expForLevel = 100;
                data.startExpForLevel = 0;
                data.reward = new Price(100, 0);
            }    
            else if(i == 3)
            {
                data.expForLevel = 200;
                data.startExpForLevel = levelData[0].totalExpForLevel;
                data.totalExpForLevel += data.expForLevel;
                data.reward = new Price(120, 0);
            }
            else 
            {
                data.expForLevel = levelData[i-4].expForLevel + (levelData[i-3].expForLevel / 3) + 100;
                data.startExpForLevel = levelData[i-3].totalExpForLevel;
                data.totalExpForLevel += data.expForLevel;
                data.reward = new Price((levelData[i-4].reward.Coins + (levelData[i-3].reward.Coins / 4) + 25), 0);
            }
            total += data.expForLevel;
            data.totalExpForLevel = total;                  
            levelData.Add(data);
        }
    }

    public LevelData GetLevelData(int level)
    {
        return levelData.Find(x => x.level == level);
    }

    /// <summary>
    /// Finds the entry with startExpForLevel &lt;= customExp &lt; totalExpForLevel and returns its
    /// level minus one, so 150 exp falls in level 3's range of 100 to 300 and gives 2. customExp
    /// must lie between 0 and the last total for Find to match an entry.
    /// </summary>
    public int GetLevelForCustomExp(int customExp)
    {
        int level = levelData.Find(x => x.totalExpForLevel > customExp && !(x.startExpForLevel > customExp)).level - 1;

        if (level < 1)
            level = 1;
      
        return level;
    }

    
}
