/*
 * Specializes MiniGameManager for the train game. Awake forces landscape orientation. Start finds
 * this game's status entry, resets its score and caches the player and board controllers. Each
 * override adds train-specific steps around the base call.
 */
using UnityEngine;

public class TrainMiniGameManager : MiniGameManager
{
    TrainPlayerController trainPlayerController;
    TrainBoardGameController trainBoardGameController;

    protected override void Awake()
    {
        base.Awake();
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    private void Start()
    {
        // Expects an entry with the TRAIN id; Find returns null otherwise and the next line would
        // throw.
        minigameStatus = PlayerController.I.minigamesStatus.Find(x => x.id == (int)MINIGAME.TRAIN);
        minigameStatus.ResetCurrentScore();
        trainPlayerController = FindObjectOfType<TrainPlayerController>();
        trainBoardGameController = FindObjectOfType<TrainBoardGameController>();
    }

    public override void ContinueMiniGame()
    {
        // The player and enemy trains are resumed before the base continue runs.
        trainPlayerController.TrainContinue();
        trainBoardGameController.RunEnemyTrains(true);
        base.ContinueMiniGame();
    }

    public override void EndMiniGame(GAMEOVER_REASON gameOverReason)
    {
        base.EndMiniGame(gameOverReason);

        // Runs after the base end so the player is locked out and marked dead whatever the base
        // did.
        trainPlayerController.controlable = false;
        trainPlayerController.isDead = true;
    }

    public override void QuitMiniGame()
    {
        minigameStatus.gamesPlayed++;
        base.QuitMiniGame();
    }

}
