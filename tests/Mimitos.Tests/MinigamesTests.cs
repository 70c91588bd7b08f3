/*
 * Drives the minigame hub and three of its games through the steps a player takes. Icons loads
 * MinigamesScene and collects its icons, OpenPanel unlocks every game and opens one game's panel,
 * and Play starts that game's scene and returns its manager. Play and AssertReturnedWithScore are
 * internal so other test classes can reuse the shared entry and return checks. Game input is
 * either queued touches and mouse events or physics messages sent straight to objects found by
 * tag, so these tests depend on the scenes' tag names. The last tests also cover hex geometry, the
 * level table, ranking parsing and the object pool.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The minigames scene, the flow every minigame shares, and Basket, Bubbles and Find.
public class MinigamesTests : GameTest
{
	static MinigameIconObjectController[] Icons()
	{
		// Icons are collected by type, so the array follows FindObjectsOfType order rather than
		// the layout. Tests that need layout order read the container's children instead.
		SceneLoader.I.Load("MinigamesScene");
		Run(0.5f);
		return UnityEngine.Object.FindObjectsOfType<MinigameIconObjectController>();
	}

	// Taps the minigame's icon in MinigamesScene: its panel opens.
	static UIPanelMinigame OpenPanel(MINIGAME id)
	{
		// Unlocking everything first means a level lock cannot route OpenMinigame to the unlock
		// popup instead of the panel.
		PlayerController.I.allMinigamesUnlocked = true;
		Icons().First(i => i.minigameObject.id == (int)id).OpenMinigame();
		Run(0.5f);
		return Live<UIPanelMinigame>();
	}

	internal static T Play<T>(MINIGAME id) where T : MiniGameManager
	{
		// Starting a game from the panel charges energy (200 in the Basket test) before the game
		// scene loads.
		OpenPanel(id).OpenMinigameScene();
		Run(1f);
		return Live<T>();
	}

	/// <summary>
	/// Returns the collider of the first object carrying the tag. It is passed as the other party
	/// in sent trigger messages.
	/// </summary>
	static Collider2D Tagged(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<Collider2D>();

	/// <summary>
	/// List.Find returns null when the player has no status for the id.
	/// </summary>
	static MinigameStatus Status(MINIGAME id) => PlayerController.I.minigamesStatus.Find(s => s.id == (int)id);

	// Back in MinigamesScene after a game: the panel shows its score and the game is counted.
	internal static void AssertReturnedWithScore(MINIGAME id, int score)
	{
		// Waits for the scene change and for the panel, since the panel appears only after the
		// scene loads. gamesPlayed must be 1, so each caller plays exactly one game after login.
		Until(() => Scene == "MinigamesScene" && Live<UIPanelMinigame>() != null);
		Run(0.5f);
		Assert.Equal(score.ToString(), Live<UIPanelMinigame>().scoreResult.text);
		Assert.Equal(1, Status(id).gamesPlayed);
	}

	[Fact]
	public void MinigamesSceneListsTheCatalogueInOrderWithLevelLocks()
	{
		Login();
		MinigameIconObjectController[] icons = Icons();
		MinigamesSceneController scene = Live<MinigamesSceneController>();
		// Read in sibling order, the container's children give ids 1 to 9 without 5. A fresh
		// player sees level badges on ids 3 and up.
		Assert.Equal(new[] { 1, 2, 3, 4, 6, 7, 8, 9 }, scene.minigamesContainer.transform.Cast<Transform>().Select(t => t.GetComponent<MinigameIconObjectController>().minigameObject.id));
		Assert.Equal(new[] { 3, 4, 6, 7, 8, 9 }, icons.Where(i => i.levelBadge.activeSelf).Select(i => i.minigameObject.id).OrderBy(i => i));
		Assert.Equal("0", scene.trophiesLabel.text);

		// The locked game 9 opens the unlock-all popup and no panel.
		icons.First(i => i.minigameObject.id == 9).OpenMinigame();
		Run(0.5f);
		Assert.NotNull(Live<UIPanelUnlockAllGames>());
		Assert.Null(Live<UIPanelMinigame>());
	}

	[Fact]
	public void ShortOfEnergyAVideoRestoresSomeAndThePlayGoesOn()
	{
		Login();
		// Energy 150 is below the 200 a game costs, so the start stops at the energy popup. The
		// video reward adds 2500 and the game then charges 200, which leaves 2450.
		PlayerController.I.status.Energy = 150;
		UIPanelMinigame panel = OpenPanel(MINIGAME.FIND);
		panel.OpenMinigameScene();
		Run(0.5f);
		Assert.Equal("MinigamesScene", Scene);
		Live<PopupEnergyOptionsController>().OnWatchVideoReward();
		Run(2.5f);
		Assert.Equal("FindMiniGameScene", Scene);
		Assert.Equal(150 + 2500 - 200, PlayerController.I.status.Energy);
	}

	[Fact]
	public void BasketScoresCombosCatchesClocksAndEndsOnTheTimer()
	{
		Login();
		BasketMiniGameManager manager = Play<BasketMiniGameManager>(MINIGAME.BASKET);
		Assert.Equal("BasketMiniGameScene", Scene);
		// Starting Basket takes 200 energy from full and marks the player as playing. Tutorial
		// then moves the state to Playing.
		Assert.Equal(PlayerController.MAX_STATUS_VALUE - 200, PlayerController.I.status.Energy);
		Assert.True(PlayerController.I.status.isPlaying);
		Live<PlayerBasketMiniGameController>().Tutorial();
		Assert.Equal(MiniGameState.Playing, manager.GetCurrentMiniGameState());

		// The sling pulled down and let go throws the ball up, and it then falls.
		Input.QueueMouse(new Vector2(540, 300), true);
		Run(0.2f);
		Input.QueueMouse(new Vector2(540, 300), false);
		Run(0.1f);
		TriggerBall ball = Live<TriggerBall>();
		Assert.True(ball.GetComponent<Rigidbody2D>().velocity.y > 0);
		Until(() => Live<PlayerBasketMiniGameController>().falling);
		Assert.True(ball.transform.position.y > 0);
		// The four trigger messages on the red and green need and star targets add 3 in total. The
		// score label catches up after a second.
		foreach (string colour in new[] { "red", "green" }) {
			Send(ball, "OnTriggerEnter2D", Tagged("minigame.basket.need." + colour));
			Send(ball, "OnTriggerEnter2D", Tagged("minigame.basket.star." + colour));
		}
		Assert.Equal(1 + 2, manager.minigameStatus.GetCurrentScore());
		Run(1f);
		Assert.Equal("3", Live<MiniGameUIView>().scoreMiniGameText.text);

		Run(7f);
		float left = manager.miniGameTimerController.GetCurrentTime();
		// The last timer pickup found by tag adds 5 seconds to the time left.
		Send(ball, "OnTriggerEnter2D", GameObject.FindGameObjectsWithTag("minigame.basket.timer").Last().GetComponent<Collider2D>());
		Assert.Equal(left + 5f, manager.miniGameTimerController.GetCurrentTime(), 2);

		// Waiting past the extended time ends the round in Continue, where GameOver returns to the
		// hub with score 3.
		Run(left + 6f);
		Assert.Equal(MiniGameState.Continue, manager.GetCurrentMiniGameState());
		Live<PopupContinueMiniGameController>().GameOver();
		AssertReturnedWithScore(MINIGAME.BASKET, 3);
	}

	[Fact]
	public void BubblesPopsThreeOfAColourEndsAtTheBottomLineAndContinuesOnANewBoard()
	{
		Login();
		BubblesMiniGameManager manager = Play<BubblesMiniGameManager>(MINIGAME.BUBBLES);
		BubblesBoardGameController board = Live<BubblesBoardGameController>();
		Live<BubblesPlayerController>().Tutorial();
		Run(1f);
		// Each phase gets one 1/30 s step so the shot fires from the bottom of the screen. The
		// shot is taken to be the only non-kinematic bubble.
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended }) {
			Input.QueueTouch(new Vector2(540, 1800), phase);
			Engine.Step(1f / 30f);
		}
		BubbleCell shot = UnityEngine.Object.FindObjectsOfType<BubbleCell>().First(b => !b.GetComponent<Rigidbody2D>().isKinematic);

		// On a blue board without stars, the shot lands red beside two red bubbles, one with a star.
		BubbleCell hit = board.bubblesCells.First(b => board.GetNeighborsBubbleCells(b).Count > 0 && board.GetAllEmptyNeigbors(b.hexcell).Count > 0);
		BubbleCell other = board.GetNeighborsBubbleCells(hit)[0];
		foreach (BubbleCell b in board.bubblesCells) {
			b.SetColor(BUBBLE_COLOR.BLUE);
			b.SetStar(false);
		}
		foreach (BubbleCell b in new[] { shot, hit, other }) b.SetColor(BUBBLE_COLOR.RED);
		hit.SetStar(true);
		// The empty cell's hex position is converted to pixels and then into board space, which
		// fixes where the shot sits when the collision is sent.
		shot.transform.position = board.bubblesParent.TransformPoint(HexCell.HexToPixel(board.GetAllEmptyNeigbors(hit.hexcell)[0], board.cellSize));
		Send(shot, "OnCollisionEnter2D", new Collision2D(hit.gameObject));
		Run(2f);
		// The three reds pop, and Unity's bool conversion is false for the destroyed cells. The
		// score must equal one pointValue.
		Assert.False(hit);
		Assert.False(other);
		Assert.Equal(manager.pointValue, manager.minigameStatus.GetCurrentScore());

		// A bubble touching the bottom limit moves the game to Continue. The video continue
		// returns to Playing with shooting allowed and every listed cell alive.
		Send(board.bubblesCells[0], "OnTriggerEnter2D", Tagged("minigame.bubbles.bubbleslimit"));
		Assert.Equal(MiniGameState.Continue, manager.GetCurrentMiniGameState());
		Live<PopupContinueMiniGameController>().OnContinueWatchingVideoClick();
		Run(1.5f);
		Assert.Equal(MiniGameState.Playing, manager.GetCurrentMiniGameState());
		Assert.True(Live<BubblesPlayerController>().canShoot);
		Assert.All(board.bubblesCells, b => Assert.True(b));

		// Leaving through the pause popup still records the score of one pointValue.
		manager.GoBack();
		Live<PopupMinigamesPauseController>().Exit();
		AssertReturnedWithScore(MINIGAME.BUBBLES, manager.pointValue);
	}

	// A finger on the cup (the scene's camera shows a world unit a pixel).
	static void Touch(FindCup cup)
	{
		// The cup's world position is used as the screen point, as the comment above allows. Each
		// phase gets its own 1/30 s step.
		Input.QueueTouch(cup.transform.position, TouchPhase.Began);
		Engine.Step(1f / 30f);
		Input.QueueTouch(cup.transform.position, TouchPhase.Ended);
		Engine.Step(1f / 30f);
	}

	[Fact]
	public void FindScoresTheRightCupAndEndsOnAWrongOne()
	{
		Login();
		FindMiniGameManager manager = Play<FindMiniGameManager>(MINIGAME.FIND);
		FindBoardGameController board = Live<FindBoardGameController>();
		Assert.Equal(MiniGameState.Playing, manager.GetCurrentMiniGameState());
		Until(() => board.playerActionEnabled);
		// Find deals three cups. Touching the cup with the ball scores 1, and touching any other
		// cup ends the round in Continue.
		Assert.Equal(3, board.logicalBoardCup.Count);
		Touch(board.logicalBoardCup.First(c => c.haveTheBall()));
		Run(2f);
		Assert.Equal(1, manager.minigameStatus.GetCurrentScore());

		Until(() => board.playerActionEnabled);
		Touch(board.logicalBoardCup.First(c => !c.haveTheBall()));
		Run(2.5f);
		Assert.Equal(MiniGameState.Continue, manager.GetCurrentMiniGameState());
		Live<PopupContinueMiniGameController>().GameOver();
		AssertReturnedWithScore(MINIGAME.FIND, 1);
	}

	[Fact]
	public void QuittingAfterAScorePaysItsCoinsAndExpAndUploadsTheRecord()
	{
		Login();
		FindMiniGameManager manager = Play<FindMiniGameManager>(MINIGAME.FIND);
		// A score of 20 set directly pays 10 coins and 2 exp for Find. The daily record read back
		// from the server must be 20.
		for (int i = 0; i < 20; i++) manager.minigameStatus.AddToCurrentScore(1);
		int coins = PlayerController.I.Coins;
		manager.GoBack();
		Live<PopupMinigamesPauseController>().Exit();
		AssertReturnedWithScore(MINIGAME.FIND, 20);
		// The coins arrive after the panel appears, so the test waits for them before checking.
		Until(() => PlayerController.I.Coins > coins);
		Assert.Equal("10", Live<UIPanelMinigame>().prizeResult.text);
		Assert.Equal(coins + 10, PlayerController.I.Coins);
		Assert.Equal(2, Status(MINIGAME.FIND).totalExp);

		string record = null;
		// GetDailyRecord answers through a callback, so the test polls until the value is set.
		ServerController.I.GetDailyRecord((int)MINIGAME.FIND, r => record = r);
		Until(() => record != null);
		Assert.Equal("20", record);
	}

	[Fact]
	public void AGameOverOffersContinueForDiamondsAndPayingPlaysOn()
	{
		Login();
		FindMiniGameManager manager = Play<FindMiniGameManager>(MINIGAME.FIND);
		Environment.SetEnvironmentVariable("MIMITOS_OFFLINE", "1");
		int diamonds = PlayerController.I.Diamonds;
		// A first FAIL shows the pay button at 1 diamond. Paying takes one diamond, resumes
		// Playing and destroys the popup.
		manager.EndMiniGame(GAMEOVER_REASON.FAIL);
		PopupContinueMiniGameController popup = Live<PopupContinueMiniGameController>();
		Assert.True(popup.payButtonGO.activeSelf);
		Assert.Equal("1", popup.priceLabel.text);
		popup.OnContinuePayingClick();
		Run(0.5f);
		Assert.Equal(diamonds - 1, PlayerController.I.Diamonds);
		Assert.Equal(MiniGameState.Playing, manager.GetCurrentMiniGameState());
		Assert.False(popup);
	}

	/// <summary>
	/// On the third attempt, 10 diamonds show pay at 2 and 1 diamond shows only game over. A fourth
	/// attempt shows game over even with 10 diamonds.
	/// </summary>
	[Theory]
	[InlineData(3, 10, "pay", "2")]
	[InlineData(3, 1, "gameOver", null)]
	[InlineData(4, 10, "gameOver", null)]
	public void TheContinuePriceRisesWithEachAttemptUntilOnlyTheEndIsLeft(int attempt, int diamonds, string shown, string price)
	{
		Login();
		PlayerController.I.Diamonds = diamonds;
		// Load gets the attempt number and no callbacks, so only the buttons and the price label
		// are checked.
		PopupContinueMiniGameController.Load(attempt, null, null, "");
		PopupContinueMiniGameController popup = Live<PopupContinueMiniGameController>();
		Assert.Equal(shown == "pay", popup.payButtonGO.activeSelf);
		Assert.Equal(shown == "gameOver", popup.gameOverButtonGO.activeSelf);
		if (price != null) Assert.Equal(price, popup.priceLabel.text);
	}

	[Fact]
	public void PauseStopsTimeAndContinueOrRestartGoOn()
	{
		Login();
		BasketMiniGameManager manager = Play<BasketMiniGameManager>(MINIGAME.BASKET);
		Live<PlayerBasketMiniGameController>().Tutorial();
		Run(1f);
		// A pause message moves the game to Paused, and the timer holds still for two seconds.
		// Continue resumes the game, and the time runs down again.
		Engine.SendToAll("OnApplicationPause", true);
		Assert.Equal(MiniGameState.Paused, manager.GetCurrentMiniGameState());
		float left = manager.miniGameTimerController.GetCurrentTime();
		Run(2f);
		Assert.Equal(left, manager.miniGameTimerController.GetCurrentTime());
		Live<PopupMinigamesPauseController>().Continue();
		Run(1f);
		Assert.Equal(MiniGameState.Playing, manager.GetCurrentMiniGameState());
		Assert.True(manager.miniGameTimerController.GetCurrentTime() < left);

		manager.GoBack();
		// Restart replaces the manager: the old one is destroyed and a new one starts in Tutorial.
		Live<PopupMinigamesPauseController>().Restart();
		Run(0.5f);
		Assert.False(manager);
		Assert.Equal(MiniGameState.Tutorial, Live<BasketMiniGameManager>().GetCurrentMiniGameState());
	}

	[Fact]
	public void TheDailyRankingShowsTheServersOrderOfTheUploads()
	{
		// The random suffixes keep rows from earlier runs from matching. The A and B prefixes tell
		// the two players apart in the failure message.
		string first = "A" + Guid.NewGuid().ToString("N").Substring(0, 8), second = "B" + Guid.NewGuid().ToString("N").Substring(0, 8);
		// B uploads 30 first and A uploads 50 second, so the order checked below must come from
		// the scores and not the upload order.
		foreach ((string nick, int score) in new[] { (second, 30), (first, 50) }) {
			Login(nick);
			MinigameStatus status = new MinigameStatus { id = (int)MINIGAME.TRAIN };
			status.AddToCurrentScore(score);
			string answer = null;
			ServerController.I.UpdateMinigameStatus(status, ok => answer = ok);
			Until(() => answer != null);
		}
		OpenPanel(MINIGAME.TRAIN).ShowDailyRanking();
		UIPanelMinigameDailyRanking ranking = Live<UIPanelMinigameDailyRanking>();
		// Waits until more than one row is active, then joins each active row's nick and score. A
		// at 50 must come before B at 30.
		Until(() => ranking.rankingContainer.transform.Cast<Transform>().Count(r => r.gameObject.activeSelf) > 1);
		string[] rows = ranking.rankingContainer.transform.Cast<Transform>().Select(r => r.gameObject)
			.Where(r => r.activeSelf).Select(r => r.FindObject("LabelNick").GetComponent<Text>().text + " " + r.FindObject("LabelScoreValue").GetComponent<Text>().text).ToArray();
		Assert.True(Array.IndexOf(rows, first + " 50") >= 0 && Array.IndexOf(rows, first + " 50") < Array.IndexOf(rows, second + " 30"), string.Join(", ", rows));
	}

	[Fact]
	public void TheLevelTableHoldsItsUpperLevelsAndBasketSpeedRisesOnceWithTheScore()
	{
		MinigameDataController.I.LoadLevelData();
		// Every level needs positive exp and a total above its start. Exp beyond the table stops
		// at level 83.
		Assert.All(MinigameDataController.I.levelData, l => Assert.True(l.expForLevel > 0 && l.totalExpForLevel > l.startExpForLevel));
		Assert.Equal(83, MinigameDataController.I.GetLevelForCustomExp(int.MaxValue));

		Login();
		BasketMiniGameManager manager = Play<BasketMiniGameManager>(MINIGAME.BASKET);
		BasketBoardGameController board = Live<BasketBoardGameController>();
		float speed = board.redBasketVelocity;
		// At score 12, two UpdateScore calls raise the red basket speed by exactly 2, not 4.
		manager.minigameStatus.AddToCurrentScore(12);
		board.UpdateScore();
		board.UpdateScore();
		Assert.Equal(speed + 2, board.redBasketVelocity);
	}

	[Fact]
	public void BubblesDropOnlyWhatHangsFromNothingAndTheMouseShoots()
	{
		HexCell o = new HexCell(0, 0, 0);
		// The origin's neighbours match ring 1, and pixel (-1, -0.3) at size 1 falls in cell (-1,
		// 1, 0).
		Assert.Equal(HexCell.GetAllNeighbors(o).Select(h => (h.X, h.Y, h.Z)).OrderBy(h => h), HexCell.HexRing(o, 1).Select(h => (h.X, h.Y, h.Z)).OrderBy(h => h));
		HexCell p = HexCell.PixelToHex(new Vector2(-1f, -0.3f), 1f);
		Assert.Equal((-1, 1, 0), (p.X, p.Y, p.Z));

		Login();
		Play<BubblesMiniGameManager>(MINIGAME.BUBBLES);
		BubblesBoardGameController board = Live<BubblesBoardGameController>();
		Live<BubblesPlayerController>().Tutorial();
		Run(1f);
		// A mouse click at the right fires a bubble that moves right.
		Input.QueueMouse(new Vector2(900, 1500), true);
		Run(0.1f);
		Input.QueueMouse(new Vector2(900, 1500), false);
		Run(0.1f);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<BubbleCell>(), b => !b.GetComponent<Rigidbody2D>().isKinematic && b.GetComponent<Rigidbody2D>().velocity.x > 0);

		// Removing row -1 and every row-0 bubble except one leaves some bubbles hanging.
		// GetAllBubblesInAir must find them, leave out the kept top bubble and list each bubble
		// once.
		BubbleCell top = board.bubblesCells.First(b => b.hexcell.Y == 0);
		board.bubblesCells.RemoveAll(b => b.hexcell.Y == -1 || b.hexcell.Y == 0 && b != top);
		var air = board.GetAllBubblesInAir();
		Assert.NotEmpty(air);
		Assert.DoesNotContain(top, air);
		Assert.Equal(air.Count, air.Distinct().Count());
	}

	[Fact]
	public void TheGlobalRankingNumbersEachPlayerOnceWhateverTheyWearAndPooledThingsComeBack()
	{
		Login();
		Icons();
		UIPanelGlobalRanking panel = Live<MinigamesSceneController>().UIPanelGlobalRanking;
		// Two entries share id 1 and differ only in their clothes fields. The ranking shows two
		// numbered rows, so id 1 appears once.
		Send(panel, "OnGlobalRankingLoaded", "[{\"id\":1,\"idsProductClothes\":\"\"},{\"id\":1,\"idProductClothes\":3},{\"id\":2,\"idsProductClothes\":\"\"}]");
		Assert.Equal(new[] { "1º", "2º" }, panel.rankingContainer.transform.Cast<Transform>().Select(r => r.gameObject.FindObject("LabelPosition").GetComponent<Text>().text));

		// The inactive prefab holds a sprite with OutScreenObjectControl. Moving the spawned copy
		// far off screen deactivates it, and the next Spawn returns that same object and activates
		// it again.
		GameObject prefab = new GameObject("pooled");
		prefab.SetActive(false);
		new GameObject("sprite").AddComponent<SpriteRenderer>().gameObject.AddComponent<OutScreenObjectControl>().transform.SetParent(prefab.transform);
		GameObject thing = SimplePool.Spawn(prefab, Vector3.zero, Quaternion.identity);
		Run(0.1f);
		thing.transform.position = new Vector3(100000, 0);
		Run(0.1f);
		Assert.False(thing.activeSelf);
		Assert.Same(thing, SimplePool.Spawn(prefab, new Vector3(0, 100000), Quaternion.identity));
		Run(0.1f);
		Assert.True(thing.activeSelf);
	}
}
