/*
 * Specializes the shared mini-game manager for the runner: it sets landscape orientation, starts
 * the timer at runnerMiniGameTime, loads and resets the RUN status entry, and wraps init,
 * continue, quit and pause so the player character and sounds follow the game state.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunMiniGameManager : MiniGameManager
{

    public PlayerCharacterController playerCharacterController;
    public override void InitMiniGame()
    {
        base.InitMiniGame();
        playerCharacterController.InitPlayerCharacter();
    }

    public override void QuitMiniGame()
    {
        // The games-played count goes up before the base quit logic runs.
        minigameStatus.gamesPlayed++;
        base.QuitMiniGame();
    }

    public override void ContinueMiniGame()
    {
        playerCharacterController.MovePlayerCharacterToRespawnPoint();
        playerCharacterController.InitPlayerCharacter();
        base.ContinueMiniGame();
    }

    public float runnerMiniGameTime=30.0f;

    // Start is called before the first frame update
    void Start()
    {
        if (miniGameTimerController != null)
        {
            miniGameTimerController.SetCurrentTime(runnerMiniGameTime);           
        }

		// Picks the status entry whose id matches the RUN value; the next line needs a match.
		minigameStatus = Singleton<PlayerController>.I.minigamesStatus.Find (x => x.id == (int)MINIGAME.RUN);
		minigameStatus.ResetCurrentScore ();
        
        // Replaces any inspector-assigned reference with the one found in the scene.
        playerCharacterController = FindObjectOfType<PlayerCharacterController>();
    }

    protected override void Awake()
    {
        base.Awake();
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }


    public override void PauseMinigame()
    {
        EazyTools.SoundManager.SoundManager.PauseAllSounds();
        base.PauseMinigame();
    }

    public override void UnpauseMiniGame()
    {
        // Sounds resume only while the jetpack sound and its audio source exist.
        if (playerCharacterController.jetpackSound!=null)
        {
            if(playerCharacterController.jetpackSound.audioSource!=null)
            {
                EazyTools.SoundManager.SoundManager.ResumeAllSounds();
            }
        }
        
        base.UnpauseMiniGame();
    }
}
