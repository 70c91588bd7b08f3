/*
 * Sets up the basket minigame's 30-second timer and loads its shared status entry, found by the
 * BASKET id, with the current score reset. It adds 5 seconds per AddExtraTime call, and counts a
 * played game on quit.
 */
using UnityEngine;

public class BasketMiniGameManager : MiniGameManager
{
    private BasketBoardGameController basketBoardGameController;
    private PlayerBasketMiniGameController playerBasketMiniGameController;

    public float basketMiniGameTime = 30f;

    public float extraTimeClock = 5f;

    // Start is called before the first frame update
    void Start()
    {
        miniGameTimerController.SetLimitTime(basketMiniGameTime);
        miniGameTimerController.SetCurrentTime(basketMiniGameTime);
        // List.Find gives null if no status has the BASKET id, and the next line would then throw.
        minigameStatus = PlayerController.I.minigamesStatus.Find(x => x.id == (int)MINIGAME.BASKET);
        minigameStatus.ResetCurrentScore();
    }

    public void AddExtraTime()
    {
        miniGameTimerController.AddExtraTime(extraTimeClock);
    }

    public override void ContinueMiniGame()
    {
        base.ContinueMiniGame();

    }

    public override void QuitMiniGame()
    {
        // The count is raised before the base quit logic runs.
        minigameStatus.gamesPlayed++;
        base.QuitMiniGame();
    }
}
