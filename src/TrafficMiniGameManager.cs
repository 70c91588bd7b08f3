/*
 * Runs the traffic minigame on top of the shared minigame lifecycle. Start finds the scene's board
 * and player controllers and resets the traffic status entry's current score. Each override then
 * passes the lifecycle step to those controllers around the base call.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;


public class TrafficMiniGameManager : MiniGameManager
{
    TrafficBoardGameController trafficBoardGameController;
    TrafficPlayerController trafficPlayerController;

    void Start()
    {
        trafficBoardGameController = FindObjectOfType<TrafficBoardGameController>();
        trafficPlayerController = FindObjectOfType<TrafficPlayerController>();

        minigameStatus = PlayerController.I.minigamesStatus.Find(x => x.id == (int)MINIGAME.TRAFFIC);
        minigameStatus.ResetCurrentScore();
    }

    public override void InitMiniGame()
    {
        base.InitMiniGame();        
        trafficBoardGameController.BoardStart();
    }

    public override void ContinueMiniGame()
    {
        // Board and player resume before the base continue runs.
        trafficBoardGameController.BoardContinue();
        trafficPlayerController.PlayerContinue();
        base.ContinueMiniGame();
    }

    public override void PauseMinigame()
    {
        // The player's startClick flag is cleared before the base pause runs.
        trafficPlayerController.startClick = false;
        base.PauseMinigame();
    }

    public override void EndMiniGame(GAMEOVER_REASON gameOverReason)
    {
        trafficBoardGameController.BoardEnd();
        base.EndMiniGame(gameOverReason);
    }

    public override void QuitMiniGame()
    {
        // The played count rises on quit, not in EndMiniGame.
        minigameStatus.gamesPlayed++;
        base.QuitMiniGame();
    }
}
