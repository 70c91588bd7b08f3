/*
 * Adapts the shared minigame flow to the car race, with each lifecycle override driving the board
 * controller and player car alongside the base behavior. Start finds the race entry in the
 * player's minigame status and zeroes its current score. Pausing halts the engine sequence and
 * whichever engine clip is sounding, and unpausing asks the board controller to resume them
 * through occasion 2.
 */
using UnityEngine;
using EazyTools.SoundManager;
using DG.Tweening;

public class CarMiniGameManager : MiniGameManager
{
    private PlayerCarMovement carPlayerController;
    private CarBoardGameController carBoardGameController;
    // Start is called before the first frame update
    void Start() {
        // Requires a status entry whose id is MINIGAME.RACE.
        minigameStatus = Singleton<PlayerController>.I.minigamesStatus.Find(x => x.id == (int)MINIGAME.RACE);
        minigameStatus.ResetCurrentScore();

        carPlayerController = FindObjectOfType<PlayerCarMovement>();
        carBoardGameController = FindObjectOfType<CarBoardGameController>();
    }



    public override void InitMiniGame() {
        base.InitMiniGame();
        carBoardGameController.BoardStart();
    }

    public override void ContinueMiniGame()
    {
        // Captured before the board, player and base calls; the engine hand-off callback reads
        // lastState to skip the start-clip-to-loop hand-off after a continue.
        lastState = GetCurrentMiniGameState();
        carBoardGameController.BoardContinue();
        carPlayerController.PlayerContinue();
        base.ContinueMiniGame();
    }

    public override void PauseMinigame()
    {
        // A sequence that is active or not yet complete is paused by id together with the motor
        // loop, checked through its playing flag, and the start clip, checked through its
        // AudioSource.
        if (carBoardGameController.carEngineSequence != null && (carBoardGameController.carEngineSequence.IsActive() || !carBoardGameController.carEngineSequence.IsComplete()))
        {
            DOTween.Pause(carBoardGameController.carEngineSequence.id);
            if (carBoardGameController.motorSound != null && carBoardGameController.motorSound.audioSource != null)
            {
                if (carBoardGameController.motorSound.playing)
                {
                    Debug.Log("Pause sequence and motor sound");
                    carBoardGameController.motorSound.Pause();
                }
            }
            if (carBoardGameController.initialEngineSound != null && carBoardGameController.initialEngineSound.audioSource != null)
            {
                if (carBoardGameController.initialEngineSound.audioSource.isPlaying)
                {
                    Debug.Log("Pause sequence and initial engine sound");
                    carBoardGameController.initialEngineSound.Pause();
                }
            }
        }
        else {
            if (carBoardGameController.motorSound != null && carBoardGameController.motorSound.audioSource != null)
            {
                if (carBoardGameController.motorSound.playing)
                {
                    Debug.Log("Pause motor sound");
                    carBoardGameController.motorSound.Pause();
                }
            }
        }
        base.PauseMinigame();
    }

    public override void UnpauseMiniGame()
    {
        // Engine resumption is skipped after a failure or when lastState is Tutorial.
        if (GetCurrentMiniGameState() != MiniGameState.Failed && lastState != MiniGameState.Tutorial) {
            carBoardGameController.StartCarEngineSequence(2);
        }
        else if (GetCurrentMiniGameState() != MiniGameState.Failed && lastState == MiniGameState.Playing) {
            carBoardGameController.StartCarEngineSequence(2);
        }
        base.UnpauseMiniGame();
    }

    public override void EndMiniGame(GAMEOVER_REASON gameOverReason)
    {
        carBoardGameController.BoardEnd();

        base.EndMiniGame(gameOverReason);
    }

    public override void QuitMiniGame()
    {
        carBoardGameController.StopCarEngineSequence();
        // The engine is stopped and the session is counted as played before the base quit runs.
        minigameStatus.gamesPlayed++;
        base.QuitMiniGame();
    }
}
