using System;
using UnityEngine;
using Xunit;

public class DailyMissionTests : GameTest
{
	static DailyMissionObject Mission { get { return DailyMissionController.I.currentMission; } }

	[Fact]
	public void TheFirstMissionIsCompletedByEatingAndItsRewardClaimed()
	{
		LoggedIn.Enter("MainScene", before: () => {
			PlayerController.I.status.currentRoom = ROOM.KITCHEN;
			PlayerController.I.status.Hunger = 0;
			PlayerController.I.boughtFood.Add(new BoughtFoodObject { id = Mission.idFood, currentQuantity = 5 });
		});
		Run(0.5f);
		Assert.Equal(DAILY_MISSION_TYPE.EAT_FOOD, Mission.type);
		for (int i = 0; i < Mission.valueToReach; i++) {
			Input.QueueTouch(new Vector2(165, 350), TouchPhase.Began);
			Run(0.1f);
			Input.QueueTouch(new Vector2(540, 1000), TouchPhase.Moved);
			Run(0.1f);
			Input.QueueTouch(new Vector2(540, 1000), TouchPhase.Ended);
			Run(1.5f);
		}
		Assert.Equal(DAILY_MISSION_STATUS.PENDING_TO_CLAIM, Mission.status);

		SceneLoader.I.Load("DailyMissionScene");
		Run(1.1f);
		DailyMissionSceneController scene = Live<DailyMissionSceneController>();
		Assert.True(scene.dailyMissionDayControllers[0].claimButton.gameObject.activeSelf);
		Assert.Equal("Mission accomplished!", scene.foodTitle.text);
		Assert.Contains("23h", scene.dailyMissionDayControllers[0].timerInfo.GetComponent<TimerController>().timer.text);
		int diamonds = PlayerController.I.Diamonds;
		scene.CollectReward();
		Live<PopupRewardController>().ClaimReward();
		Run(3);
		Assert.Equal(diamonds + 5, PlayerController.I.Diamonds);
		Assert.False(scene.dailyMissionDayControllers[0].claimButton.gameObject.activeSelf);
		Assert.Equal((int)DAILY_MISSION_STATUS.CLAIMED, LoggedIn.Saved(dataPath).dailyMissionData.status);
	}

	[Fact]
	public void AfterADayAClaimedMissionGivesTheNextDayAMissedOneIsRetriedAndAPendingOneWaits()
	{
		LoggedIn.Enter(null);
		DailyMissionController missions = DailyMissionController.I;
		Mission.status = DAILY_MISSION_STATUS.CLAIMED;
		Mission.startDate = DateTime.Now.AddHours(-25);
		missions.ManageDailyMission();
		Assert.Equal(2, missions.day);
		Assert.Equal(DAILY_MISSION_TYPE.MINIGAME_GAMES_PLAYED, Mission.type);
		missions.RefreshMissionMinigameGamesPlayedStatus(1);
		Assert.Equal(1, Mission.currentValue);

		Mission.startDate = DateTime.Now.AddHours(-25);
		missions.ManageDailyMission();
		Assert.Equal(2, missions.day);
		Assert.Equal(0, Mission.currentValue);

		Mission.currentValue = Mission.valueToReach - 1;
		missions.RefreshMissionMinigameGamesPlayedStatus(1);
		Mission.startDate = DateTime.Now.AddHours(-25);
		missions.ManageDailyMission();
		Assert.Equal(DAILY_MISSION_STATUS.PENDING_TO_CLAIM, Mission.status);
		Assert.Equal(1, PlayerController.I.status.dailyMissionsCompleted);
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
		LoggedIn.Enter(null);
		DailyMissionController missions = DailyMissionController.I;
		missions.day = 2;
		Mission.status = DAILY_MISSION_STATUS.CLAIMED;
		Mission.startDate = DateTime.Now.AddHours(-25);
		missions.ManageDailyMission();
		Assert.Equal(DAILY_MISSION_TYPE.MINIGAME_SCORE_ACHIEVEMENT, Mission.type);
		missions.RefreshMissionMinigameScore(Mission.idMinigame + 1, Mission.valueToReach);
		missions.RefreshMissionMinigameScore(Mission.idMinigame, Mission.valueToReach - 1);
		Assert.False(missions.IsCurrentMissionAccomplished());
		missions.RefreshMissionMinigameScore(Mission.idMinigame, Mission.valueToReach + 50);
		Assert.Equal(DAILY_MISSION_STATUS.PENDING_TO_CLAIM, Mission.status);

		missions.day = 5;
		Mission.status = DAILY_MISSION_STATUS.CLAIMED;
		Mission.startDate = DateTime.Now.AddHours(-25);
		missions.ManageDailyMission();
		Assert.Equal(1, missions.day);
		Assert.Equal(1, PlayerController.I.status.dailyMissionsCyclesCompleted);
	}
}
