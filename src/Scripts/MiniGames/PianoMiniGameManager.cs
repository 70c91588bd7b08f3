/*
 * Runs the piano minigame. Each touch that begins counts as a press in one of four equal-width
 * screen columns, and the press must hit the board's current right column. In the Tutorial state,
 * a right press starts the game. While Playing, a right press scores, may add timer time and moves
 * the board on a row; a wrong press marks the tile and ends the game.
 */
using UnityEngine;

public class PianoMiniGameManager : MiniGameManager
{
	public float pianoMiniGameTime = 30.0f;
	public float extraTileTime = 3.0f;

	private PianoBoardGameController pianoBoardGameController;
	/// <summary>
	/// Counts right presses. It names the row marked on a miss and the row passed to
	/// SetNextRightColum.
	/// </summary>
	private int playerTouches;

	void Start()
	{
		if (miniGameTimerController != null)
		{
			miniGameTimerController.SetCurrentTime(pianoMiniGameTime);
		}

		// Finds the player's status entry with the PIANO id, 1, and resets its current score each
		// time the scene starts.
		minigameStatus = Singleton<PlayerController>.I.minigamesStatus.Find(x => x.id == (int)MINIGAME.PIANO);
		minigameStatus.ResetCurrentScore();

		pianoBoardGameController = FindObjectOfType<PianoBoardGameController>();
	}

	protected override void Update()
	{
		base.Update();
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				// The column is x*4/width, truncated. On a 1080 px wide screen, x = 300 gives 1
				// and x = 1079 gives 3.
				PressKey((int)(touch.position.x * 4 / Screen.width));
			}
		}
	}

	public void PressKey(int column)
	{
		// If InitMiniGame leaves the state as Playing, the same press goes on to be checked and
		// scored below.
		if (GetCurrentMiniGameState() == MiniGameState.Tutorial && pianoBoardGameController.CheckClick(column))
		{
			InitMiniGame();
		}
		if (GetCurrentMiniGameState() != MiniGameState.Playing)
		{
			return;
		}

		if (!pianoBoardGameController.CheckClick(column))
		{
			// The object named "row-column" for the next row, such as "3-2" after two right
			// presses when column 2 is pressed. Its fifth SpriteRenderer, counting children, is
			// turned on.
			GameObject.Find((playerTouches + 1) + "-" + column).GetComponentsInChildren<SpriteRenderer>()[4].enabled = true;
			EndMiniGame(GAMEOVER_REASON.FAIL);
			return;
		}

		pianoBoardGameController.ScaleRightTile();
		minigameStatus.AddToCurrentScore(pointValue);
		if (pianoBoardGameController.tileAddTime && miniGameTimerController != null)
		{
			miniGameTimerController.AddExtraTime(extraTileTime);
			miniGameTimerController.SubstractSecondsToLimit(secondsSubstractLimitTime);
		}
		pianoBoardGameController.AddOneProperRowTile();
		pianoBoardGameController.MoveBoardGame();
		// The pre-increment sets the next right column for the new press count.
		pianoBoardGameController.SetNextRightColum(++playerTouches);
	}

	public override void ContinueMiniGame()
	{
		pianoBoardGameController.CleanWrongTilesToContinue();
		base.ContinueMiniGame();
	}

	public override void QuitMiniGame()
	{
		minigameStatus.gamesPlayed++;
		base.QuitMiniGame();
	}
}
