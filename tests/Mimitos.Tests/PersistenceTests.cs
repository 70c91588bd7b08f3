/*
 * Checks the local save in three ways. A first Load gives a fresh player with default money, level
 * and four clean rooms. A Save, a rebuilt world and a second Load bring back every field set
 * before the Save. A pause and a resume three hours apart lower the needs, restore energy for a
 * sleeping pet and schedule notifications. Each test calls Load before reading PlayerController.I.
 */
using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;

// The save on disk and the time away.
public class PersistenceTests : GameTest
{
	[Fact]
	public void FirstLoadGivesANewPlayer()
	{
		// With no save written yet, Load sets firstLoad and builds the default player checked
		// below.
		GameController.I.Load();

		PlayerController player = PlayerController.I;
		Assert.True(GameController.I.firstLoad);
		Assert.Equal(1000, player.Coins);
		Assert.Equal(10, player.Diamonds);
		Assert.Equal(1, player.Level);
		Assert.Equal(4, player.roomsDirtData.Count);
		Assert.All(player.roomsDirtData, room => Assert.Empty(room.dirtElements));
		Assert.All(player.roomsDirtData, room => Assert.Empty(room.spiderwebElements));
	}

	[Fact]
	public void SaveAndLoadKeepThePlayer()
	{
		GameController.I.Load();
		PlayerController player = PlayerController.I;
		player.id = 7;
		player.Nick = "Tofu";
		player.Coins = 1234;
		player.Diamonds = 56;
		player.Exp = 300;
		player.status.Hunger = 4000;
		player.status.Hygiene = 3000;
		player.status.isSick = true;
		player.status.currentRoom = ROOM.KITCHEN;
		player.boughtFood.Add(new BoughtFoodObject { id = 2, currentQuantity = 3, cumulativeQuantity = 5 });
		player.boughtClothes.Add(new BoughtClothesObject { id = 4, equipped = true });
		player.boughtIAP.Add(new BoughtIAPObject { id = 3, exportedToServer = true });
		player.minigamesStatus.Add(new MinigameStatus { id = 9, gamesPlayed = 4, globalRecordScore = 80 });
		DirtRoomData kitchen = player.roomsDirtData.Find(x => x.room == ROOM.KITCHEN);
		kitchen.dirtElements.Add(new DirtElement { dirtElement = DIRT_ELEMENT.PAPER2, position = new Vector2(12, 34) });
		kitchen.spiderwebElements.Add(SPIDERWEB_ELEMENT.TOP_RIGHT);
		kitchen.percentageOfBgDirt = 50;
		GameController.I.musicEnabled = false;
		GameController.I.introViewed = true;
		GameController.I.newClothes.Add(4);
		GameController.I.newFood.AddRange(new[] { 1, 2 });
		// NewWorld sits between Save and Load, so the values asserted afterwards are the ones read
		// back rather than those still held in memory.
		GC.I().Save();

		NewWorld();
		GameController.I.Load();

		player = PlayerController.I;
		// firstLoad is false now that a save exists.
		Assert.False(GameController.I.firstLoad);
		Assert.Equal(7, player.id);
		Assert.Equal("Tofu", player.Nick);
		Assert.Equal(1234, player.Coins);
		Assert.Equal(56, player.Diamonds);
		Assert.Equal(300, player.Exp);
		Assert.Equal(4000, player.status.Hunger);
		Assert.Equal(3000, player.status.Hygiene);
		Assert.True(player.status.isSick);
		Assert.Equal(ROOM.KITCHEN, player.status.currentRoom);
		Assert.Equal(3, player.boughtFood.Find(x => x.id == 2).currentQuantity);
		Assert.True(player.boughtClothes.Find(x => x.id == 4).equipped);
		Assert.True(player.boughtIAP.Find(x => x.id == 3).exportedToServer);
		Assert.Equal(80, player.minigamesStatus.Find(x => x.id == 9).globalRecordScore);
		kitchen = player.roomsDirtData.Find(x => x.room == ROOM.KITCHEN);
		Assert.Equal(DIRT_ELEMENT.PAPER2, kitchen.dirtElements[0].dirtElement);
		Assert.Equal(new Vector2(12, 34), kitchen.dirtElements[0].position);
		Assert.Equal(new[] { SPIDERWEB_ELEMENT.TOP_RIGHT }, kitchen.spiderwebElements);
		Assert.Equal(50, kitchen.percentageOfBgDirt);
		Assert.False(GameController.I.musicEnabled);
		Assert.True(GameController.I.introViewed);
		Assert.Equal(new[] { 4 }, GameController.I.newClothes);
		Assert.Equal(new[] { 1, 2 }, GameController.I.newFood);
	}

	[Fact]
	public void TimeAwayLowersTheNeedsAndSchedulesNotifications()
	{
		GameController.I.Load();
		PlayerController player = PlayerController.I;
		LifeCycleController lifeCycle = LifeCycleController.I;
		player.id = 1;
		player.status.Energy = 2000;
		player.status.isSleeping = true;

		// Pausing schedules the hungry notification and, since the pet was set asleep, the awake
		// one, each with its own small icon.
		Engine.SendToAll("OnApplicationPause", true);
		Assert.Contains(NotificationManager.scheduled, n => n.SmallIcon == NotificationIcon.Biohazard && n.Title == "Mimitos is hungry!");
		Assert.Contains(NotificationManager.scheduled, n => n.SmallIcon == NotificationIcon.Cloud && n.Title == "Mimitos is awake!");

		// Moving lastDate back three hours before the resume makes the game count that span as
		// time away.
		GameController.I.lastDate = GameController.I.lastDate.AddHours(-3);
		Engine.SendToAll("OnApplicationPause", false);

		// The cast truncates. With a closed-app cycle of, say, 60 seconds, 10800 / 60 gives 180
		// ticks, and Hunger must end at MAX_STATUS_VALUE minus 180 times hungerPerTick. The needs
		// start at the maximum because this fresh player's needs were never lowered.
		int ticks = (int)(3 * 3600 / lifeCycle.lifeCycleWhereAppIsClosed);
		Assert.Equal(PlayerController.MAX_STATUS_VALUE - ticks * lifeCycle.hungerPerTick, player.status.Hunger);
		Assert.Equal(PlayerController.MAX_STATUS_VALUE - ticks * lifeCycle.hygienePerTick, player.status.Hygiene);
		Assert.Equal(PlayerController.MAX_STATUS_VALUE - ticks * lifeCycle.happinessPerTick, player.status.Happiness);
		// Energy rises instead, from the 2000 set above, because isSleeping was true.
		Assert.Equal(2000 + ticks * lifeCycle.energyRestoredSleepingPerTick, player.status.Energy);
		// The extra minute allows for real time passing between the rewind and the resume.
		Assert.InRange(GameController.I.elapsedTimeSinceLastSession, 3 * 3600, 3 * 3600 + 60);
	}
}
