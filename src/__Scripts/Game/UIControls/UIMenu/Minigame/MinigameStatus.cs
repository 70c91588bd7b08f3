/*
 * Keeps a player's stats for one minigame plus the score of the game in progress.
 * AddToCurrentScore raises the running score and the total and lifts both records to the running
 * score, so records update during play. Experience and coin prizes come from the current score and
 * this minigame's data in MinigameDataController.
 */
using UnityEngine;

public class MinigameStatus {
	public int id;
	public int gamesPlayed;
	public int totalScoreEarned;
	public int totalCoinsEarned;
	public int globalRecordScore;
	public int dailyRecordScore;
	public int trophies;
	public int totalExp;
	public int level;
	private int currentScore;

	public void AddToCurrentScore(int score) {
		currentScore += score;
		totalScoreEarned += score;
		globalRecordScore = Mathf.Max(globalRecordScore, currentScore);
		dailyRecordScore = Mathf.Max(dailyRecordScore, currentScore);
	}

	public int GetCurrentScore() {
		return currentScore;
	}

	public void ResetCurrentScore() {
		currentScore = 0;
	}

	public int GetExpForCurrentScore() {
		MinigameObject minigame = Singleton<MinigameDataController>.I.GetMinigamesById(id);
		// Uses integer division: a score of 95 with scoreForExp 10 gives 9. A zero or negative
		// divisor gives no experience.
		return minigame.scoreForExp > 0 ? currentScore / minigame.scoreForExp : 0;
	}

	public Price GetPrizeForCurrentScore() {
		MinigameObject.CoinPrize prize = Singleton<MinigameDataController>.I.GetMinigamesById(id).coinsPrizes
			.Find(x => x.scoreFrom <= currentScore && currentScore <= x.scoreTo);
		return new Price(prize == null || prize.scoreForCoin <= 0 ? 0 : (int)(currentScore / prize.scoreForCoin), 0);
	}
}
