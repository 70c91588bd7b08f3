/*
 * Runs a five-day cycle of daily missions. ManageDailyMission starts day 1 on first use. Once a
 * mission is at least 24 hours old and not waiting to be claimed, it moves to the next day if the
 * mission was claimed, or restarts the same day if not. The Refresh methods pass game events to
 * AddProgress, which counts only while the mission is running and marks it pending to claim when
 * the target is reached. StartMission picks the type from the day and a random food or minigame
 * open at the player's level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyMissionController : Singleton<DailyMissionController>
{
    public DailyMissionObject currentMission = new DailyMissionObject();
    public int day;

    // Starts the first mission; 24 hours after it started, gives the next one (the same day again if it was missed).
    public void ManageDailyMission()
    {
        if (this.day == 0)
        {
            // Day 0 means no mission has been started yet. A mission waiting to be claimed is
            // never replaced, however old it is.
            this.StartMission(1);
        }
        else if (DateTime.Now.Subtract(this.currentMission.startDate).TotalHours >= 24 && this.currentMission.status != DAILY_MISSION_STATUS.PENDING_TO_CLAIM)
        {
            // Claiming day 5 completes a cycle.
            if (this.currentMission.status == DAILY_MISSION_STATUS.CLAIMED && this.day == 5)
            {
                Singleton<PlayerController>.I.status.dailyMissionsCyclesCompleted++;
            }
            // The next day wraps: 5 % 5 + 1 = 1, while day 3 gives 4.
            this.StartMission(this.currentMission.status == DAILY_MISSION_STATUS.CLAIMED ? this.day % 5 + 1 : this.day);
        }
    }

    public bool IsCurrentMissionAccomplished()
    {
        return this.currentMission.currentValue >= this.currentMission.valueToReach;
    }

    public void RefreshMissionEatFood()
    {
        if (this.currentMission.type == DAILY_MISSION_TYPE.EAT_FOOD)
        {
            this.AddProgress(1);
        }
    }

    public void RefreshMissionMinigameGamesPlayedStatus(int gamesPlayed)
    {
        if (this.currentMission.type == DAILY_MISSION_TYPE.MINIGAME_GAMES_PLAYED)
        {
            this.AddProgress(gamesPlayed);
        }
    }

    public void RefreshMissionMinigameScore(int idMinigame, int score)
    {
        if (this.currentMission.type == DAILY_MISSION_TYPE.MINIGAME_SCORE_ACHIEVEMENT && idMinigame == this.currentMission.idMinigame && score > this.currentMission.currentValue)
        {
            // Only a better score adds, and it adds the difference, so currentValue tracks the
            // best score up to the target. For example, a best of 40 and a new score of 70 add 30.
            this.AddProgress(score - this.currentMission.currentValue);
        }
    }

    void AddProgress(int amount)
    {
        if (this.currentMission.status != DAILY_MISSION_STATUS.RUNNING)
        {
            return;
        }
        // Progress is capped at the target; for example, 2 of 3 plus 5 gives 3.
        this.currentMission.currentValue = Math.Min(this.currentMission.currentValue + amount, this.currentMission.valueToReach);
        if (this.IsCurrentMissionAccomplished())
        {
            this.currentMission.status = DAILY_MISSION_STATUS.PENDING_TO_CLAIM;
            Singleton<PlayerController>.I.status.dailyMissionsCompleted++;
            // Saving happens only when the mission becomes accomplished.
            GC.I().Save();
        }
    }

    // Day 1 eat a food, day 2 play a minigame some times, day 3 reach a score, and so on round.
    void StartMission(int day)
    {
        this.day = day;
        DailyMissionObject mission = new DailyMissionObject();
        mission.startDate = DateTime.Now;
        mission.status = DAILY_MISSION_STATUS.RUNNING;
        // The type is the enum value (day - 1) % 3, so days 1 and 4 share a type, as do days 2 and
        // 5.
        mission.type = (DAILY_MISSION_TYPE)((day - 1) % 3);
        int level = Singleton<PlayerController>.I.Level;
        if (mission.type == DAILY_MISSION_TYPE.EAT_FOOD)
        {
            List<FoodObject> foods = Singleton<ProductController>.I.productsFood.FindAll(x => x.levelRequired <= level);
            // With no food open at this level, the food id falls back to 0.
            mission.idFood = foods.Count > 0 ? foods[UnityEngine.Random.Range(0, foods.Count)].id : 0;
            // Unity's integer Random.Range excludes the upper bound, so the target is 2 or 3.
            mission.valueToReach = UnityEngine.Random.Range(2, 4);
        }
        else
        {
            List<MinigameObject> minigames = Singleton<MinigameDataController>.I.minigames.FindAll(x => x.available && !x.isComingSoon && x.levelRequired <= level);
            MinigameObject minigame = minigames.Count > 0 ? minigames[UnityEngine.Random.Range(0, minigames.Count)] : null;
            mission.idMinigame = minigame != null ? minigame.id : 0;
            // The target is 3 to 5 games, or ten times the minigame's scoreForExp (at least 10),
            // or 100 when no minigame qualifies.
            mission.valueToReach = mission.type == DAILY_MISSION_TYPE.MINIGAME_GAMES_PLAYED ? UnityEngine.Random.Range(3, 6) : (minigame != null ? Mathf.Max(minigame.scoreForExp, 1) * 10 : 100);
        }
        this.currentMission = mission;
    }
}
