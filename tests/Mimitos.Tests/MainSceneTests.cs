/*
 * Drives MainScene end to end as a logged-in player and checks the pet's stats, the save and the
 * UI after each action. Open is where most tests start: it logs in, forwards the life cycle from
 * the save date, and writes room, tutorial step and any extra setup onto the player before the
 * scene loads, so the scene starts from those values. Feed, Bubble and Animation are shared steps,
 * and Feed is internal so other test classes in the assembly can reuse it. Persistence tests call
 * NewWorld and then reload or reopen, and check what comes back.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using STEP = GameController.TUTORIAL_STEP;

// MainScene: feeding, potions, sleep, room cleaning, the shop menu and the first-run tutorial.
public class MainSceneTests : GameTest
{
	/// <summary>
	/// Screen point where the pet's mouth is expected. Feed ends its drag here, so this point must
	/// match where the scene places the mouth or no feeding registers.
	/// </summary>
	static readonly Vector2 mouth = new Vector2(540, 1000);

	// A logged-in player in MainScene.
	static MainSceneController Open(ROOM room = ROOM.KITCHEN, STEP step = STEP.NONE, Action<PlayerController> setup = null)
	{
		Login();
		// The forward runs before room, step and setup are written, so nothing it changes on the
		// player can overwrite those values.
		LifeCycleController.I.ForwardFromSaveDate(GC.I().saveDate, true);
		PlayerController.I.status.currentRoom = room;
		GC.I().currentTutorialStep = step;
		if (setup != null) setup(PlayerController.I);
		// The scene loads only after all player state is set, so its controllers read the prepared
		// values when they start.
		SceneManager.LoadScene("MainScene");
		Run(0.5f);
		return Live<MainSceneController>();
	}

	// A finger from the first plate of the kitchen table to the mouth.
	internal static void Feed()
	{
		// The touch starts on the first kitchen plate, so callers must stock food or a potion
		// first or there is nothing to drag.
		Input.QueueTouch(new Vector2(165, 350), TouchPhase.Began);
		Run(0.1f);
		Input.QueueTouch(mouth, TouchPhase.Moved);
		Run(0.1f);
		// The release at the mouth is what counts as eating. The longer wait after it lets the eat
		// animation and the status changes finish before any assertion.
		Input.QueueTouch(mouth, TouchPhase.Ended);
		Run(0.5f);
	}

	/// <summary>
	/// Gives the animation name on track 0 of the pet's Spine state. Tests use it to tell a refusal
	/// (eat_no) from petting (pet_head, pet_tail).
	/// </summary>
	static string Animation() => Live<CharacterController>().characterAnimation.AnimationState.GetCurrent(0).Animation.Name;

	/// <summary>
	/// Waits for the bubble to appear, touches it to advance, then waits for whatever follows. The
	/// tutorial test calls it once for each line spoken.
	/// </summary>
	static void Bubble() { Run(0.5f); Live<SpeechBubbleController>().SpeechBubbleTouched(); Run(1f); }

	[Fact]
	public void FoodDraggedToTheMouthIsEatenUntilThePetIsFull()
	{
		// Starts at hunger 5000 with two of food 2. One feed must raise hunger to 6000, leave one
		// on the plate and add 5 exp.
		Open(setup: p => {
			p.status.Hunger = 5000;
			p.boughtFood.Add(new BoughtFoodObject { id = 2, currentQuantity = 2 });
		});
		int exp = PlayerController.I.Exp;
		Feed();
		Assert.Equal(6000, PlayerController.I.status.Hunger);
		// Eating is expected to lower hygiene from the maximum by 60 * 20.
		Assert.Equal(PlayerController.MAX_STATUS_VALUE - 60 * 20, PlayerController.I.status.Hygiene);
		Assert.Equal(1, PlayerController.I.boughtFood[0].currentQuantity);
		Assert.Equal(exp + 5, PlayerController.I.Exp);
		Assert.Equal("x1", Live<ConsumablePlateElement>().quantityLabel.text);
		Run(1f);
		// Once the bar animation ends, the fill is hunger over 10000, so 6000 gives 0.6.
		Assert.Equal(0.6f, Live<StatusBarsController>().hungerGreenBar.fillAmount, 3);
		var level2 = PlayerController.I.GetLevelData(2);
		// The exp bar shows progress inside level 2: (exp - start) / (total - start). This holds
		// only while the player's exp lies within level 2.
		Assert.Equal((exp + 5f - level2.startExpForLevel) / (level2.totalExpForLevel - level2.startExpForLevel), Live<ExpBarController>().filledBar.fillAmount, 3);

		// At 9950 the pet refuses to eat, so eat_no plays and the quantity stays at 1.
		PlayerController.I.status.Hunger = 9950;
		Feed();
		Assert.Equal("eat_no", Animation());
		Assert.Equal(1, PlayerController.I.boughtFood[0].currentQuantity);
	}

	[Fact]
	public void FoodEatenBeforeTheAppGoesToTheBackgroundIsKept()
	{
		Open(setup: p => {
			p.status.Hunger = 5000;
			p.boughtFood.Add(new BoughtFoodObject { id = 2, currentQuantity = 2 });
		});
		Feed();
		// Pausing the app is expected to write the save. After NextWorld and Load, hunger 6000 and
		// one food must read back.
		Engine.SendToAll("OnApplicationPause", true);
		NewWorld();
		GC.I().Load();
		Assert.Equal(6000, PlayerController.I.status.Hunger);
		Assert.Equal(1, PlayerController.I.boughtFood[0].currentQuantity);
	}

	[Fact]
	public void APotionIsRefusedUntilItsRuleHolds()
	{
		// With no sickness, potion 3 is refused and its quantity stays at 1. Once isSick is set,
		// the same drag cures the pet, uses up the potion and gives 25 exp.
		Open(setup: p => p.boughtPotions.Add(new BoughtPotionObject { id = 3, currentQuantity = 1 }));
		int exp = PlayerController.I.Exp;
		Feed();
		Assert.Equal("eat_no", Animation());
		Assert.Equal(1, PlayerController.I.boughtPotions[0].currentQuantity);

		PlayerController.I.status.isSick = true;
		Feed();
		Assert.False(PlayerController.I.status.isSick);
		Assert.Equal(0, PlayerController.I.boughtPotions[0].currentQuantity);
		Assert.Equal(exp + 25, PlayerController.I.Exp);
		// Unity's bool conversion is false for a destroyed object, so this asserts that the empty
		// plate was removed.
		Assert.False(Live<ConsumablePlateElement>());
	}

	[Fact]
	public void ThePetSleepsWithTheLightOffAndWakesWithExpForTheHoursSlept()
	{
		MainSceneController scene = Open(ROOM.BEDROOM);
		int exp = PlayerController.I.Exp;
		// In the bedroom, SwitchLight puts the pet to sleep and shows the lights-off overlay. Two
		// hours and a minute of game time later, switching back wakes it with exactly 2 exp.
		scene.SwitchLight();
		Run(2f);
		Assert.True(PlayerController.I.status.isSleeping);
		Assert.True(scene.GetCurrentRoom().lightsOff.activeSelf);

		Engine.Run(2 * 3600 + 60, 0.1f);
		scene.SwitchLight();
		Run(2f);
		Assert.False(PlayerController.I.status.isSleeping);
		Assert.False(scene.GetCurrentRoom().lightsOff.activeSelf);
		Assert.Equal(exp + 2, PlayerController.I.Exp);
	}

	[Fact]
	public void DirtOfARoomLeftForADayIsPickedUpForExpAndKeptInTheSave()
	{
		// With lastCleaned 30 hours back, the kitchen shows 2 dirt spots, 2 spiderwebs and the
		// dirt background. This is the same 30-hour case the theory below pins for the dining
		// room.
		MainSceneController scene = Open(setup: p => p.roomsDirtData.Find(x => x.room == ROOM.KITCHEN).lastCleaned = DateTime.Now.AddHours(-30));
		DirtRoomData kitchen = PlayerController.I.roomsDirtData.Find(x => x.room == ROOM.KITCHEN);
		Image[] dirt = scene.dirtController.dirtKitchenElements.Where(x => x.gameObject.activeSelf).ToArray();
		Assert.Equal(2, dirt.Length);
		Assert.Equal(2, kitchen.spiderwebElements.Count);
		Assert.True(scene.dirtController.dirtBg.gameObject.activeSelf);

		int exp = PlayerController.I.Exp;
		// Invoking onClick directly skips raycasting. Picking one spot is worth 1 exp and hides
		// it.
		dirt[0].GetComponent<Button>().onClick.Invoke();
		Assert.Equal(exp + 1, PlayerController.I.Exp);
		Assert.False(dirt[0].gameObject.activeSelf);

		// After a restart only the spot left uncleaned returns, matched by name, and there are
		// still 2 webs, so dirt state is kept per element.
		NewWorld();
		scene = Open();
		Image left = scene.dirtController.dirtKitchenElements.Single(x => x.gameObject.activeSelf);
		Assert.Equal(dirt[1].name, left.name);
		Assert.Equal(2, PlayerController.I.roomsDirtData.Find(x => x.room == ROOM.KITCHEN).spiderwebElements.Count);

		// Clicking the background and then the last spot clears the room. After another restart
		// nothing shows and exp totals +3, so these two clicks added 2.
		scene.dirtController.dirtBg.GetComponent<Button>().onClick.Invoke();
		left.GetComponent<Button>().onClick.Invoke();
		NewWorld();
		scene = Open();
		Assert.DoesNotContain(scene.dirtController.dirtKitchenElements, x => x.gameObject.activeSelf);
		Assert.False(scene.dirtController.dirtBg.gameObject.activeSelf);
		Assert.Equal(exp + 3, PlayerController.I.Exp);
	}

	[Fact]
	public void TheShopMenuShowsTheRoomsShopsAndGoesToTheFoodShop()
	{
		MainSceneController scene = Open();
		ButtonShopController menu = Live<ButtonShopController>();
		// In the kitchen the menu offers the food and kitchen shops but not the bedroom shop. The
		// kitchen shop opens edit mode and hides the pet until GoBack.
		menu.PressShopButton();
		Run(0.5f);
		Assert.True(menu.buttonsContainer.activeSelf);
		Assert.True(menu.buttonFood.activeSelf && menu.buttonKitchen.activeSelf && !menu.buttonBedroom.activeSelf);

		menu.PressKitchenShopButton();
		Run(0.5f);
		Assert.False(menu.buttonsContainer.activeSelf);
		Assert.True(scene.editModeContainer.activeSelf);
		Assert.False(scene.character.gameObject.activeSelf);
		scene.GoBack();
		Assert.False(scene.editModeContainer.activeSelf);

		// After NextRoom from the kitchen, the menu shows the bedroom shop and no food shop.
		// Calling the food shop handler directly still loads FoodShopScene.
		scene.NextRoom();
		menu.PressShopButton();
		Run(0.5f);
		Assert.True(menu.buttonBedroom.activeSelf && !menu.buttonFood.activeSelf);
		menu.PressFoodShopButton();
		Run(1f);
		Assert.Equal("FoodShopScene", Scene);
	}

	[Fact]
	public void ADecorationBoughtInEditModeIsInTheRoomAfterARestart()
	{
		// introViewed is set before the scene loads. The kitchen shop opens on the red fridge at
		// 400, and the next element is locked, so buying it raises the locked popup. Buying the
		// red fridge takes coins from 1000 to 600.
		MainSceneController scene = Open(setup: p => GC.I().introViewed = true);
		Live<ButtonShopController>().PressShopButton();
		Live<ButtonShopController>().PressKitchenShopButton();
		DecorationShopSelectorController selector = Live<DecorationShopSelectorController>();
		// Reads the Refrigerator slot's sprite fresh on each call, because the restart below
		// replaces the scene's controllers.
		Func<string> fridge = () => Live<MainSceneController>().GetCurrentRoom().decorationSlots.Find(x => x.name == "Refrigerator").sprite.name;
		Assert.Equal(new[] { "Red fridge", "400", "kitchenRefrigeratorRed" }, new[] { selector.nameLabel.text, selector.priceLabel.text, fridge() });
		selector.NextElement();
		selector.BuyProduct();
		Assert.NotNull(Live<PopupProductLockedController>());
		selector.PreviousElement();
		selector.BuyProduct();
		Assert.Equal(600, PlayerController.I.Coins);
		Assert.True(selector.buttonUnequip.gameObject.activeSelf);
		scene.GoBack();
		Assert.Equal("kitchenRefrigeratorRed", fridge());

		NewWorld();
		// The restart goes through LoadingScene, which must end in MainScene with decoration 7
		// still equipped and shown.
		SceneManager.LoadScene("LoadingScene");
		Until(() => Scene == "MainScene");
		Run(0.5f);
		Assert.True(PlayerController.I.boughtDecoration.Find(x => x.id == 7).Equipped());
		Assert.Equal("kitchenRefrigeratorRed", fridge());
	}

	[Fact]
	public void TheFirstRunTutorialEndsWithARepairedFridgeAndAKeptSave()
	{
		// Starting in the bedroom at step 000, the tutorial moves the player to the dining room
		// with hunger 0. NextRoom does nothing until three bubbles have been read.
		MainSceneController scene = Open(ROOM.BEDROOM, STEP.STEP_000_INITIAL);
		Assert.Equal(ROOM.DINNINGROOM, PlayerController.I.status.currentRoom);
		Assert.Equal(0, PlayerController.I.status.Hunger);
		scene.NextRoom();
		Assert.Equal(ROOM.DINNINGROOM, PlayerController.I.status.currentRoom);
		for (int i = 0; i < 3; i++) Bubble();
		scene.NextRoom();
		Bubble();
		Bubble();
		Assert.Equal(STEP.STEP_005_FOOD_SHOP, TUT.Current());

		Live<ButtonShopController>().PressShopButton();
		Live<ButtonShopController>().PressFoodShopButton();
		Run(1f);
		FoodShopSceneController shop = Live<FoodShopSceneController>();
		Assert.True(shop.character.activeSelf);
		// In the tutorial the food shop shows the pet and hides its first listed element.
		Assert.False(shop.elementsToHideInTutorial[0].activeSelf);
		Bubble();
		Assert.Equal(STEP.STEP_006_MIMITOS_SAYS_B, TUT.Current());
		Bubble();
		Assert.Equal(STEP.STEP_006_MIMITOS_SAYS_C, TUT.Current());
		// Five buys of food 2 take coins from 1000 to 875, which is 25 each.
		for (int i = 0; i < 5; i++) shop.BuyFood(shop.food.First(x => x.foodObject.id == 2));
		Assert.Equal(875, PlayerController.I.Coins);
		Assert.Equal(5, PlayerController.I.boughtFood.Single(x => x.id == 2).currentQuantity);
		Bubble();
		Run(1f);
		Assert.Equal(STEP.STEP_007_MIMITOS_SAYS, TUT.Current());
		// At step 007 no gameStatus.json exists yet, so the tutorial must not have written the
		// save by this point.
		Assert.False(File.Exists(Path.Combine(dataPath, "gameStatus.json")));

		scene = Live<MainSceneController>();
		Bubble();
		// Five feeds starting from hunger 0 reach 7500.
		for (int i = 0; i < 5; i++) Feed();
		Assert.Equal(7500, PlayerController.I.status.Hunger);
		Bubble();
		Assert.True(scene.repairIndicador.gameObject.activeSelf);
		Live<ButtonShopController>().PressShopButton();
		Live<ButtonShopController>().PressKitchenShopButton();
		Run(1f);
		// The repair popup's purchase equips decoration 7 and costs 400. The save therefore ends
		// at 1000 - 125 - 400 = 475 coins, and the stored tutorial step is 0.
		Live<PopupRepairDecorationController>().BuyProduct();
		Run(1f);
		Bubble();

		Assert.Equal(STEP.NONE, TUT.Current());
		Assert.True(PlayerController.I.boughtDecoration.Find(x => x.id == 7).Equipped());
		Assert.Equal(1000 - 5 * 25 - 400, Saved().coins);
		Assert.Equal(0, PlayerPrefs.GetInt("currentTutorialStep"));
	}

	[Fact]
	public void StrokesGiveExpThreeTimesAndTheTailIsTouched()
	{
		Open();
		int exp = PlayerController.I.Exp;
		// Each of the four head strokes plays pet_head, but only three of them add exp.
		for (int i = 0; i < 4; i++) {
			Input.QueueTouch(new Vector2(540, 1040), TouchPhase.Began);
			Run(0.1f);
			Input.QueueTouch(new Vector2(540, 1050), TouchPhase.Moved);
			Run(0.1f);
			Assert.Equal("pet_head", Animation());
			Input.QueueTouch(new Vector2(540, 1050), TouchPhase.Ended);
			Run(0.5f);
		}
		Assert.Equal(exp + 3, PlayerController.I.Exp);
		// A touch at lower right, on the tail, switches the animation to pet_tail.
		Input.QueueTouch(new Vector2(800, 720), TouchPhase.Began);
		Run(0.1f);
		Assert.Equal("pet_tail", Animation());
	}

	[Fact]
	public void CleaningABitRaisesHygieneAndHappinessWithExpEveryThirdTime()
	{
		Open(setup: p => { p.status.Hygiene = 5000; p.status.Happiness = 5000; });
		int exp = PlayerController.I.Exp;
		// Three CleanABit calls starting from 5000 add 900 hygiene and 300 happiness in total,
		// plus 1 exp.
		for (int i = 0; i < 3; i++) Live<CharacterController>().CleanABit();
		Assert.Equal(5900, PlayerController.I.status.Hygiene);
		Assert.Equal(5300, PlayerController.I.status.Happiness);
		Assert.Equal(exp + 1, PlayerController.I.Exp);
	}

	// The showerhead dragged over the pet, one phase a frame as a player's drag line queues them.
	[Fact]
	public void TheShowerheadDraggedOverThePetWashesItOnlyInTheBathroom()
	{
		MainSceneController scene = Open(ROOM.BATHROOM, setup: p => p.status.Hygiene = 5000);
		// The drag starts off the pet at (900, 1500), crosses it with three moves near the mouth
		// and ends there. The frame-sized steps keep each phase in its own frame.
		Action drag = () => {
			Input.QueueTouch(new Vector2(900, 1500), TouchPhase.Began);
			Run(1f / 30f);
			for (int i = 0; i < 3; i++) {
				Input.QueueTouch(new Vector2(540, 1000 + 20 * i), TouchPhase.Moved);
				Run(1f / 30f);
			}
			Input.QueueTouch(new Vector2(540, 1040), TouchPhase.Ended);
			Run(0.5f);
		};
		drag();
		// One drag in the bathroom adds 900 hygiene, and the bar reads 0.59. After NextRoom the
		// same drag leaves hygiene unchanged.
		Assert.Equal(5900, PlayerController.I.status.Hygiene);
		Assert.Equal(0.59f, Live<StatusBarsController>().hygieneGreenBar.fillAmount, 2);
		scene.NextRoom();
		drag();
		Assert.Equal(5900, PlayerController.I.status.Hygiene);
	}

	[Fact]
	public void EachPotionKeepsItsRule()
	{
		Open();
		CharacterController pet = Live<CharacterController>();
		PlayerController.Status status = PlayerController.I.status;
		// TakePotion is called directly with a fresh one-item stack, which skips the plate and the
		// drag so only the potion rules are checked.
		Func<int, bool> drink = id => pet.TakePotion(new BoughtPotionObject { id = id, currentQuantity = 1 });
		// Potion 1 is refused at energy 9500 and taken at 9000, which fills energy to 10000.
		// Potion 2 is refused at hunger 900 and taken at 1000, which empties hunger.
		status.Energy = 9500;
		Assert.False(drink(1));
		status.Energy = 9000;
		Assert.True(drink(1));
		Assert.Equal(10000, status.Energy);
		status.Hunger = 900;
		Assert.False(drink(2));
		status.Hunger = 1000;
		Assert.True(drink(2));
		Assert.Equal(0, status.Hunger);
		status.Hygiene = 100;
		// Potion 4 is taken even at hygiene 100 and fills all four stats to 10000.
		Assert.True(drink(4));
		Assert.Equal(new[] { 10000, 10000, 10000, 10000 }, new[] { status.Hunger, status.Hygiene, status.Energy, status.Happiness });
		int exp = PlayerController.I.Exp, level = PlayerController.I.Level;
		Assert.True(drink(5));
		// Potion 5 adds level * 5 + 50 exp, so a level 2 player gains 60.
		Assert.Equal(exp + level * 5 + 10 * 5, PlayerController.I.Exp);
	}

	/// <summary>
	/// Growth by hours: at 5 nothing shows, at 8 one web and the background, at 18 one spot and one
	/// web, at 30 two of each, and at 60 four spots but still two webs.
	/// </summary>
	[Theory]
	[InlineData(5, 0, 0, false)]
	[InlineData(8, 0, 1, true)]
	[InlineData(18, 1, 1, true)]
	[InlineData(30, 2, 2, true)]
	[InlineData(60, 4, 2, true)]
	public void DirtAndSpiderwebsGrowWithTheHoursSinceCleaning(int hours, int dirt, int webs, bool background)
	{
		MainSceneController scene = Open(ROOM.DINNINGROOM, setup: p => p.roomsDirtData.Find(x => x.room == ROOM.DINNINGROOM).lastCleaned = DateTime.Now.AddHours(-hours));
		Assert.Equal(dirt, scene.dirtController.dirtDinningroomElements.Count(x => x.gameObject.activeSelf));
		Assert.Equal(webs, PlayerController.I.roomsDirtData.Find(x => x.room == ROOM.DINNINGROOM).spiderwebElements.Count);
		Assert.Equal(background, scene.dirtController.dirtBg.gameObject.activeSelf);
	}

	[Fact]
	public void TheAnimationsViewerLoopsTheNextAnimation()
	{
		// Enter loads the dev scene directly. After NextAnimation, the second entry plays and is
		// labelled, and the previous button becomes enabled.
		Enter("DevAnimationsScene");
		DevAnimationsController dev = Live<DevAnimationsController>();
		dev.NextAnimation();
		Run(2.5f);
		Assert.Equal(dev.animations[1], dev.characterAnimationController.GetCurrentAnimationName());
		Assert.Equal(dev.animations[1], dev.currentAnimationText.text);
		Assert.True(dev.previousAnimationButton.enabled);
	}

	[Fact]
	public void ABubbleWithoutACallbackClosesAndAMouseReleaseIsNoError()
	{
		Open();
		int errors = 0;
		// Only LogType.Exception is counted, so ordinary errors and warnings logged during the
		// mouse press do not fail the test.
		Application.logMessageReceived += (m, s, t) => { if (t == LogType.Exception) errors++; };
		// A bubble with a null callback must still close when touched.
		SpeechBubbleController.CreateSpeechBubble("Hi", Vector2.zero, null);
		Bubble();
		Assert.Null(Live<SpeechBubbleController>());
		// A mouse press and release on the pet must not throw.
		Input.QueueMouse(new Vector2(540, 1040), true);
		Run(0.1f);
		Input.QueueMouse(new Vector2(540, 1040), false);
		Run(0.1f);
		Assert.Equal(0, errors);
	}

	[Fact]
	public void TwoAnimatedProgressUpdatesAddUp()
	{
		// Two updates of 30, the second started 0.2 s into the first animation, must add up to 0.6
		// rather than restart at 0.3.
		ProgressBar bar = Engine.Spawn<ProgressBar>("ProgressBar");
		bar.AnimatedProgressUpdate(30);
		Run(0.2f);
		bar.AnimatedProgressUpdate(30);
		Run(1f);
		Assert.Equal(0.6f, bar.percentage, 3);
	}
}
