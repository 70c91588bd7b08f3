/*
 * Plays each arcade minigame from its scene. Open logs in and starts the game through the
 * minigames test helpers. Tests then press the game's buttons, queue keys and touches on the
 * simulated input, and call collision handlers by reflection with tagged dummy colliders. The
 * checks follow the manager's state from Tutorial to Playing to Continue, the score, and what a
 * continue restores. QuitCounts ends a game from the continue popup and checks the score was kept
 * as the daily record.
 */
using UnityEngine;
using Xunit;

// Car, Run, Train, Traffic and Piano: each played from its scene to its result.
public class ArcadeGamesTests : GameTest
{
	static T Open<T>(MINIGAME game) where T : MiniGameManager
	{
		// Logging in first gives each game a fresh logged-in player.
		Login();
		return MinigamesTests.Play<T>(game);
	}

	static Collider2D Thing(string tag)
	{
		// A bare object with only the tag and a box collider, enough for trigger handlers that
		// branch on the other collider's tag.
		return new GameObject(tag) { tag = tag }.AddComponent<BoxCollider2D>();
	}

	// A finger on the screen: a tap, or a swipe dx pixels sideways.
	static void Swipe(float dx)
	{
		Input.QueueTouch(new Vector2(500, 500), TouchPhase.Began);
		Run(1f / 30f);
		if (dx != 0) {
			Input.QueueTouch(new Vector2(500 + dx, 500), TouchPhase.Moved);
			Run(1f / 30f);
		}
		Input.QueueTouch(new Vector2(500 + dx, 500), TouchPhase.Ended);
		Run(0.5f);
	}

	// The continue popup's game-over button: back to MinigamesScene with the game counted and its score kept.
	static void QuitCounts(MiniGameManager m, int score)
	{
		Live<PopupContinueMiniGameController>().GameOver();
		MinigamesTests.AssertReturnedWithScore((MINIGAME)m.minigameStatus.id, score);
		Assert.Equal(score, PlayerController.I.minigamesStatus.Find(x => x.id == m.minigameStatus.id).dailyRecordScore);
	}

	[Fact]
	public void CarStartsFromTutorialSteersScoresAndCrashesIntoAHole()
	{
		CarMiniGameManager m = Open<CarMiniGameManager>(MINIGAME.RACE);
		PlayerCarMovement car = Live<PlayerCarMovement>();
		Assert.Equal(MiniGameState.Tutorial, m.GetCurrentMiniGameState());
		// The first steer both leaves the tutorial and moves the car. After 2.5 seconds waves are
		// on screen and the car stands at x 195.
		car.ButtonRightPressed();
		Run(2.5f);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		Assert.NotEmpty(Live<WaveGeneratorController>().elementsInTheScreen);
		Assert.Equal(195f, car.transform.position.x);
		// A star trigger adds one point. A hole trigger, a second later, puts the game in Continue
		// and removes every road element.
		Send(car, "OnTriggerEnter2D", Thing("minigame.car.star"));
		Assert.Equal(1, m.minigameStatus.GetCurrentScore());
		Send(car, "OnTriggerEnter2D", Thing("minigame.car.hole"));
		Run(1f);
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		Assert.Empty(Object.FindObjectsOfType<RoadElement>());
		QuitCounts(m, 1);
	}

	[Fact]
	public void RunGeneratesPlatformsAheadScoresCoinsAndEndsOnTheTimer()
	{
		RunMiniGameManager m = Open<RunMiniGameManager>(MINIGAME.RUN);
		RunBoardGameController board = Live<RunBoardGameController>();
		// Space starts the run. After a second the board holds 10 platforms, and the fourth
		// already lies ahead of the runner.
		Input.QueueKey(KeyCode.Space, true);
		Run(1f);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		Assert.Equal(10, board.platformsOnGame.Count);
		Assert.True(board.platformsOnGame[3].transform.position.x > board.goPlayerCharacter.transform.position.x);
		Transform coin = GameObject.FindGameObjectWithTag("minigame.run.coin").transform;
		// Touching a coin adds a point and shrinks the coin to zero scale rather than destroying
		// it.
		Send(m.playerCharacterController, "OnTriggerEnter2D", coin.GetComponent<Collider2D>());
		Assert.Equal(1, m.minigameStatus.GetCurrentScore());
		Assert.Equal(Vector3.zero, coin.localScale);
		// Setting the timer to 0.2 seconds and running half a second lets it run out, which sends
		// the game to Continue.
		m.miniGameTimerController.SetCurrentTime(0.2f);
		Run(0.5f);
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		QuitCounts(m, 1);
	}

	// Left running, the runner goes off the initial platform against the higher next one and falls below the board.
	[Fact]
	public void RunFallsBelowTheBoardIntoContinueAndIsPutBackOnAPlatformToJumpAgain()
	{
		RunMiniGameManager m = Open<RunMiniGameManager>(MINIGAME.RUN);
		RunBoardGameController board = Live<RunBoardGameController>();
		Transform runner = m.playerCharacterController.transform;
		Input.QueueKey(KeyCode.Space, true);
		Run(1f);
		// One second in, the runner stands at y 1. Two more seconds without a jump take it under
		// the board's bottom limit and into Continue.
		Assert.Equal(1f, runner.position.y);
		Run(2f);
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		Assert.True(runner.position.y < board.bottomLimitPoint.transform.position.y);
		// A paid continue puts the runner one unit above the first platform. A touch then lifts it
		// more than one unit higher within 0.2 seconds.
		Live<PopupContinueMiniGameController>().OnContinuePayingClick();
		Run(0.3f);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		float top = board.platformsOnGame[0].transform.position.y + 1;
		Assert.Equal(top, runner.position.y);
		Input.QueueTouch(new Vector2(500, 500), TouchPhase.Began);
		Run(0.2f);
		Assert.True(runner.position.y > top + 1);
	}

	[Fact]
	public void TrainStartsAcceleratesScoresSpawnsEnemiesAndCrashes()
	{
		TrainMiniGameManager m = Open<TrainMiniGameManager>(MINIGAME.TRAIN);
		TrainPlayerController train = Live<TrainPlayerController>();
		// The green button starts the train and speeds its rotation tween to three times, checked
		// to one decimal.
		train.ButtonGreenPressed();
		Run(1f);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		Assert.Equal(3f, train.tweenRotation.timeScale, 1);
		GameObject star = GameObject.FindGameObjectsWithTag("minigame.train.star")[0];
		// A star adds a point and hides its sprite. Reaching the goal spawns exactly one enemy,
		// and touching an enemy ends in Continue.
		Send(train, "OnTriggerEnter2D", star.GetComponent<Collider2D>());
		Assert.Equal(1, m.minigameStatus.GetCurrentScore());
		Assert.False(star.GetComponent<SpriteRenderer>().enabled);
		Send(train, "OnTriggerEnter2D", GameObject.FindGameObjectWithTag("minigame.train.goal").GetComponent<Collider2D>());
		Assert.Single(Object.FindObjectsOfType<TrainEnemy>());
		Send(train, "OnTriggerEnter2D", Thing("minigame.train.enemy"));
		Run(1f);
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		QuitCounts(m, 1);
	}

	[Fact]
	public void TrafficStartsFromThePadHopsScoresAndIsRunOver()
	{
		TrafficMiniGameManager m = Open<TrafficMiniGameManager>(MINIGAME.TRAFFIC);
		TrafficBoardGameController board = Live<TrafficBoardGameController>();
		TrafficPlayerController cat = Live<TrafficPlayerController>();
		// The first five rows are forced to grass, so nothing on them can end the game while the
		// cat moves.
		for (int i = 0; i < 5; i++) board.logicalBoard[i] = TileType.GRASS;
		cat.Tutorial();
		Run(0.5f);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		// The cat starts on row 2. The up arrow and then a tap each move it one row up, to 4. The
		// 200-pixel swipe moves it sideways to local x 95 without changing the row.
		Assert.Equal(2, cat.logicPos);
		Input.QueueKey(KeyCode.UpArrow, true);
		Run(0.5f);
		Swipe(0);
		Swipe(200);
		Assert.Equal(4, cat.logicPos);
		Assert.Equal(95f, cat.transform.localPosition.x, 1);
		Send(cat, "OnTriggerEnter2D", Thing("minigame.traffic.star"));
		Assert.Equal(1, m.minigameStatus.GetCurrentScore());
		// Row 4 is made a road before the car hits, so the hit counts as being run over.
		board.logicalBoard[4] = TileType.ROAD;
		Send(cat, "OnTriggerEnter2D", Thing("minigame.traffic.car"));
		Run(1.2f);
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		QuitCounts(m, 1);
	}

	[Fact]
	public void PianoRightKeyScoresAndScrollsWrongKeyEndsIt()
	{
		PianoMiniGameManager m = Open<PianoMiniGameManager>(MINIGAME.PIANO);
		PianoBoardGameController board = Live<PianoBoardGameController>();
		// Finds the column whose tile CheckClick accepts. The touch lands in the middle of that
		// 270-pixel column; for example, column 2 gives x 675.
		int right = System.Array.FindIndex(new[] { 0, 1, 2, 3 }, c => board.CheckClick(c));
		Input.QueueTouch(new Vector2(right * 270 + 135, 300), TouchPhase.Began);
		Run(0.5f);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		Assert.NotEqual(Vector3.zero, Live<TutorialController>().tutorialHand1.transform.position);
		Assert.Equal(1, m.minigameStatus.GetCurrentScore());
		// A right key scores, scrolls the tiles below y 0 and brings row 10 into play. Pressing
		// the next column along (wrapping 3 to 0) instead of the right one ends the game.
		Assert.True(board.parentBoardgameTiles.transform.position.y < 0);
		Assert.True(GameObject.Find("rowTiles10").activeInHierarchy);
		int next = System.Array.FindIndex(new[] { 0, 1, 2, 3 }, c => board.CheckClick(c));
		m.PressKey((next + 1) % 4);
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		QuitCounts(m, 1);
	}

	[Fact]
	public void CarOilTakesTheWheelForAMomentWavesSpeedUpAndAnEnemyCarEndsTheRun()
	{
		CarMiniGameManager m = Open<CarMiniGameManager>(MINIGAME.RACE);
		PlayerCarMovement car = Live<PlayerCarMovement>();
		WaveGeneratorController waves = Live<WaveGeneratorController>();
		// After steering left, oil freezes the car's x for half a second; only then does it move
		// left again.
		car.ButtonLeftPressed();
		Run(0.1f);
		Send(car, "OnTriggerEnter2D", Thing("minigame.car.oil"));
		float x = car.transform.position.x;
		Run(0.5f);
		Assert.Equal(x, car.transform.position.x);
		Run(0.5f);
		Assert.True(car.transform.position.x < x);
		// Twelve more seconds raise the wave difficulty to 2 and the background scroll above 1.05
		// times.
		Run(12f);
		Assert.Equal(2, waves.currentDifficulty);
		Assert.True(Live<CarBoardGameController>().backgroundMovement.timeScale > 1.05f);
		Car enemy = Object.FindObjectOfType<Car>();
		// A collision marks the enemy car crashed and leads to Continue. Continuing resumes play
		// with waves on screen.
		Send(car, "OnCollisionEnter2D", new Collision2D(enemy.gameObject));
		Assert.True(enemy.crashed);
		Run(1f);
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		m.ContinueMiniGame();
		Run(0.5f);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		Assert.NotEmpty(waves.elementsInTheScreen);
	}

	[Fact]
	public void TrainBrakesAndAfterAContinueDrivesAgain()
	{
		TrainMiniGameManager m = Open<TrainMiniGameManager>(MINIGAME.TRAIN);
		TrainPlayerController train = Live<TrainPlayerController>();
		// Holding the red button slows the rotation to a third.
		train.ButtonRedPressed();
		Run(1f);
		Assert.Equal(1f / 3f, train.tweenRotation.timeScale, 2);
		train.ButtonRedReleased();
		// Once the game has ended, green only resets the speed to 1. After a continue, the right
		// arrow drives at three times again.
		m.EndMiniGame(GAMEOVER_REASON.FAIL);
		train.ButtonGreenPressed();
		Run(1f);
		Assert.Equal(1f, train.tweenRotation.timeScale, 2);
		m.ContinueMiniGame();
		Input.QueueKey(KeyCode.RightArrow, true);
		Run(1f);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		Assert.Equal(3f, train.tweenRotation.timeScale, 1);
	}

	[Fact]
	public void TrafficWaterDrownsATrunkCarriesTheScreenEdgeEndsAtOnceAndRowsRecycle()
	{
		TrafficMiniGameManager m = Open<TrafficMiniGameManager>(MINIGAME.TRAFFIC);
		TrafficBoardGameController board = Live<TrafficBoardGameController>();
		TrafficPlayerController cat = Live<TrafficPlayerController>();
		// Rows 0 and 1 are grass; rows 2 to 7 are river.
		for (int i = 0; i < 8; i++) board.logicalBoard[i] = i < 2 ? TileType.GRASS : TileType.RIVER;
		cat.Tutorial();
		Run(1f / 30f);
		Collider2D trunk = Thing("minigame.traffic.branch");
		// Landing on a trunk makes the cat its child, so the cat is carried and play goes on.
		// Moving up into the open river ends in Continue.
		Send(cat, "OnTriggerEnter2D", trunk);
		Run(2.5f);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		Assert.Same(trunk.transform, cat.transform.parent);
		cat.MoveUp();
		Run(2.5f);
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		// Row 9 is made grass before the continue, and the continue puts the cat on row 9 in
		// Playing.
		board.logicalBoard[9] = TileType.GRASS;
		m.ContinueMiniGame();
		Assert.Equal(9, cat.logicPos);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		// The screen-edge bound ends the game at once, with no frames run.
		Send(cat, "OnTriggerEnter2D", Thing("minigame.traffic.deadlybound"));
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		int rows = board.logicalBoard.Count;
		// Moving the board parent 1300 down makes the board add rows.
		board.boardParent.position = new Vector3(0, -1300);
		Run(0.1f);
		Assert.True(board.logicalBoard.Count > rows);
	}

	[Fact]
	public void PianoTimerEndsTheGameAndAContinueAddsTimeAndClearsTheWrongKey()
	{
		PianoMiniGameManager m = Open<PianoMiniGameManager>(MINIGAME.PIANO);
		PianoBoardGameController board = Live<PianoBoardGameController>();
		int right = System.Array.FindIndex(new[] { 0, 1, 2, 3 }, c => board.CheckClick(c));
		// A wrong key during the tutorial is ignored and the state stays Tutorial. The right key
		// starts play, and 31 seconds run the timer out.
		m.PressKey((right + 1) % 4);
		Assert.Equal(MiniGameState.Tutorial, m.GetCurrentMiniGameState());
		m.PressKey(right);
		Run(31f);
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		// A continue after the time is up gives the seconds the scene's manager adds.
		m.ContinueMiniGame();
		// After the time runs out, a continue sets the timer to 10 seconds, checked to one
		// decimal.
		Assert.Equal(10f, m.miniGameTimerController.GetCurrentTime(), 1);
		int next = System.Array.FindIndex(new[] { 0, 1, 2, 3 }, c => board.CheckClick(c));
		m.PressKey((next + 1) % 4);
		// The wrong-key marker is the fifth sprite renderer under the object named "2-" plus the
		// pressed column. A continue hides it again.
		SpriteRenderer wrong = GameObject.Find("2-" + (next + 1) % 4).GetComponentsInChildren<SpriteRenderer>()[4];
		Assert.True(wrong.enabled);
		m.ContinueMiniGame();
		Assert.False(wrong.enabled);
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
	}

	[Fact]
	public void PianoContinuesAfterTheOldestRowsLeftTheBoard()
	{
		PianoMiniGameManager m = Open<PianoMiniGameManager>(MINIGAME.PIANO);
		PianoBoardGameController board = Live<PianoBoardGameController>();
		// Eight right presses scroll the oldest rows off the board before time runs out. The
		// continue must still resume play with 10 seconds.
		for (int i = 0; i < 8; i++) {
			m.PressKey(System.Array.FindIndex(new[] { 0, 1, 2, 3 }, c => board.CheckClick(c)));
			Run(0.2f);
		}
		Run(31f);
		Assert.Equal(MiniGameState.Continue, m.GetCurrentMiniGameState());
		m.ContinueMiniGame();
		Assert.Equal(MiniGameState.Playing, m.GetCurrentMiniGameState());
		Assert.Equal(10f, m.miniGameTimerController.GetCurrentTime(), 1);
	}

	[Fact]
	public void TrafficRowsStandOneAboveTheOtherAndRecycleOneByOne()
	{
		Open<TrafficMiniGameManager>(MINIGAME.TRAFFIC);
		TrafficBoardGameController board = Live<TrafficBoardGameController>();
		Live<TrafficPlayerController>().Tutorial();
		// After 45 seconds with no input, the board must hold between 25 and 30 rows.
		Run(45f);
		Assert.InRange(board.logicalBoard.Count, 25, 30);
	}

	[Fact]
	public void CarEngineStartGoesOnAfterAPause()
	{
		Open<CarMiniGameManager>(MINIGAME.RACE);
		CarBoardGameController board = Live<CarBoardGameController>();
		Live<PlayerCarMovement>().ButtonRightPressed();
		Run(0.3f);
		// The test pauses through the application-pause message and continues from the pause
		// popup. Once the start has had 1.5 seconds, the motor sound must still be playing.
		Engine.SendToAll("OnApplicationPause", true);
		Live<PopupMinigamesPauseController>().Continue();
		Run(1.5f);
		Assert.True(board.motorSound.playing);
	}

	[Fact]
	public void CarEngineStartStopsOnACrashAfterAPause()
	{
		Open<CarMiniGameManager>(MINIGAME.RACE);
		CarBoardGameController board = Live<CarBoardGameController>();
		PlayerCarMovement car = Live<PlayerCarMovement>();
		car.ButtonRightPressed();
		Run(0.3f);
		Engine.SendToAll("OnApplicationPause", true);
		Live<PopupMinigamesPauseController>().Continue();
		Run(0.1f);
		// A hole hit after the same pause must leave the motor sound stopped or gone.
		Send(car, "OnTriggerEnter2D", Thing("minigame.car.hole"));
		Run(1.5f);
		Assert.False(board.motorSound != null && board.motorSound.playing);
	}

	[Fact]
	public void TrafficTakesAnArrowKeyWhileTheMouseIsHeld()
	{
		Open<TrafficMiniGameManager>(MINIGAME.TRAFFIC);
		TrafficBoardGameController board = Live<TrafficBoardGameController>();
		TrafficPlayerController cat = Live<TrafficPlayerController>();
		for (int i = 0; i < 5; i++) board.logicalBoard[i] = TileType.GRASS;
		cat.Tutorial();
		Run(0.5f);
		// The mouse is held down before the up arrow, and the arrow still moves the cat from row 2
		// to 3.
		Input.QueueMouse(new Vector2(500, 500), true);
		Run(0.1f);
		Input.QueueKey(KeyCode.UpArrow, true);
		Run(0.5f);
		Assert.Equal(3, cat.logicPos);
	}
}
