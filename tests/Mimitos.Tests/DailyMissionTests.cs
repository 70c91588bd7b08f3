/*
 * Walks the daily mission cycle through DailyMissionController. First the first day's eat-food
 * mission is completed and claimed in its scene. Then, with the start date pushed 25 hours back
 * before each ManageDailyMission call, the tests cover the move to the next day, the retry of a
 * missed mission, the wait of an unclaimed one and the wrap from day 5 to day 1. Refreshes of the
 * wrong kind show they leave progress alone, and a save and reload checks the mission is kept.
 */
using System;
using Xunit;

public class DailyMissionTests : GameTest
{
	/// <summary>
	/// Read afresh on each use, so it follows the controller when a day change or a reload replaces
	/// the mission object.
	/// </summary>
	static DailyMissionObject Mission { get { return DailyMissionController.I.currentMission; } }

	[Fact]
	public void TheFirstMissionIsCompletedByEatingAndItsRewardClaimed()
	{
		Login();
		// The kitchen, zero hunger and five of the mission's food let Feed be repeated
		// valueToReach times.
		PlayerController.I.status.currentRoom = ROOM.KITCHEN;
		PlayerController.I.status.Hunger = 0;
		PlayerController.I.boughtFood.Add(new BoughtFoodObject { id = Mission.idFood, currentQuantity = 5 });
		Enter("MainScene");
		Run(0.5f);
		Assert.Equal(DAILY_MISSION_TYPE.EAT_FOOD, Mission.type);
		// A games-played refresh does not count toward an eat-food mission.
		DailyMissionController.I.RefreshMissionMinigameGamesPlayedStatus(5);
		Assert.Equal(0, Mission.currentValue);
		for (int i = 0; i < Mission.valueToReach; i++) {
			MainSceneTests.Feed();
			Run(1f);
		}
		Assert.Equal(DAILY_MISSION_STATUS.PENDING_TO_CLAIM, Mission.status);

		SceneLoader.I.Load("DailyMissionScene");
		Run(1.1f);
		DailyMissionSceneController scene = Live<DailyMissionSceneController>();
		Assert.True(scene.dailyMissionDayControllers[0].claimButton.gameObject.activeSelf);
		Assert.Equal("Mission accomplished!", scene.foodTitle.text);
		// The claim timer shows 23 hours left of the mission's day.
		Assert.Contains("23h", scene.dailyMissionDayControllers[0].timerInfo.GetComponent<TimerController>().timer.text);
		int diamonds = PlayerController.I.Diamonds;
		// Claiming adds the 5-diamond reward, hides the claim button and saves the status as
		// claimed.
		scene.CollectReward();
		Live<PopupRewardController>().ClaimReward();
		Run(3);
		Assert.Equal(diamonds + 5, PlayerController.I.Diamonds);
		Assert.False(scene.dailyMissionDayControllers[0].claimButton.gameObject.activeSelf);
		Assert.Equal((int)DAILY_MISSION_STATUS.CLAIMED, Saved().dailyMissionData.status);
	}

	[Fact]
	public void AfterADayAClaimedMissionGivesTheNextDayAMissedOneIsRetriedAndAPendingOneWaits()
	{
		Login();
		DailyMissionController missions = DailyMissionController.I;
		Mission.status = DAILY_MISSION_STATUS.CLAIMED;
		// A claimed mission started 25 hours ago moves the cycle to day 2, a games-played mission.
		// An eat-food refresh is ignored, while one game counts.
		Mission.startDate = DateTime.Now.AddHours(-25);
		missions.ManageDailyMission();
		Assert.Equal(2, missions.day);
		Assert.Equal(DAILY_MISSION_TYPE.MINIGAME_GAMES_PLAYED, Mission.type);
		missions.RefreshMissionEatFood();
		missions.RefreshMissionMinigameGamesPlayedStatus(1);
		Assert.Equal(1, Mission.currentValue);

		// The day-2 mission, still unfinished after another 25 hours, is retried on day 2 with its
		// progress reset to 0.
		Mission.startDate = DateTime.Now.AddHours(-25);
		missions.ManageDailyMission();
		Assert.Equal(2, missions.day);
		Assert.Equal(0, Mission.currentValue);

		// Completing it and letting a day pass leaves it pending instead of advancing, and counts
		// one completed mission.
		Mission.currentValue = Mission.valueToReach - 1;
		missions.RefreshMissionMinigameGamesPlayedStatus(1);
		Mission.startDate = DateTime.Now.AddHours(-25);
		missions.ManageDailyMission();
		Assert.Equal(DAILY_MISSION_STATUS.PENDING_TO_CLAIM, Mission.status);
		Assert.Equal(1, PlayerController.I.status.dailyMissionsCompleted);
		// After a save and reload, the mission is a new object with the same minigame, status and
		// start date.
		GC.I().Save();
		DailyMissionObject kept = Mission;
		GamePersistController.LoadGameFromDisk();
		Assert.NotSame(kept, Mission);
		Assert.Equal(2, missions.day);
		Assert.Equal(kept.idMinigame, Mission.idMinigame);
		Assert.Equal(DAILY_MISSION_STATUS.PENDING_TO_CLAIM, Mission.status);
		Assert.Equal(kept.startDate.ToString(), Mission.startDate.ToString());
	}

	[Fact]
	public void AScoreMissionIsReachedByTheScoreAndTheFifthDayStartsANewCycle()
	{
		Login();
		DailyMissionController missions = DailyMissionController.I;
		// Claiming from day 2 gives day 3's score mission, which ignores eat-food and games-played
		// refreshes.
		missions.day = 2;
		Mission.status = DAILY_MISSION_STATUS.CLAIMED;
		Mission.startDate = DateTime.Now.AddHours(-25);
		missions.ManageDailyMission();
		Assert.Equal(DAILY_MISSION_TYPE.MINIGAME_SCORE_ACHIEVEMENT, Mission.type);
		missions.RefreshMissionEatFood();
		missions.RefreshMissionMinigameGamesPlayedStatus(1);
		Assert.Equal(0, Mission.currentValue);
		// A score for another minigame, or one point short, leaves the mission open; a score above
		// the target completes it.
		missions.RefreshMissionMinigameScore(Mission.idMinigame + 1, Mission.valueToReach);
		missions.RefreshMissionMinigameScore(Mission.idMinigame, Mission.valueToReach - 1);
		Assert.False(missions.IsCurrentMissionAccomplished());
		missions.RefreshMissionMinigameScore(Mission.idMinigame, Mission.valueToReach + 50);
		Assert.Equal(DAILY_MISSION_STATUS.PENDING_TO_CLAIM, Mission.status);

		// Claiming day 5 and letting a day pass wraps to day 1 and counts one completed cycle.
		missions.day = 5;
		Mission.status = DAILY_MISSION_STATUS.CLAIMED;
		Mission.startDate = DateTime.Now.AddHours(-25);
		missions.ManageDailyMission();
		Assert.Equal(1, missions.day);
		Assert.Equal(1, PlayerController.I.status.dailyMissionsCyclesCompleted);
	}
}
