/*
 * Ties the bubbles mini game's lifecycle to its board and player controllers. Start finds both,
 * picks the player's status entry with the MINIGAME.BUBBLES id and resets its current score. The
 * overrides stop or resume shooting and end or rebuild the board before handing over to
 * MiniGameManager.
 */
using UnityEngine;

public class BubblesMiniGameManager : MiniGameManager
{
    private BubblesBoardGameController bubblesBoardGameController;
    private BubblesPlayerController bubblesPlayerController;

    void Start()
    {
        bubblesBoardGameController = FindObjectOfType<BubblesBoardGameController>();
        bubblesPlayerController = FindObjectOfType<BubblesPlayerController>();

        minigameStatus = Singleton<PlayerController>.I.minigamesStatus.Find(x=> x.id == (int)MINIGAME.BUBBLES);
        minigameStatus.ResetCurrentScore();
    }

    public override void EndMiniGame(GAMEOVER_REASON gameOverReason)
    {
        bubblesBoardGameController.BoardEnd();

        bubblesPlayerController.canShoot = false;

        base.EndMiniGame(gameOverReason);
    }

    public override void ContinueMiniGame()
    {
        bubblesBoardGameController.BoardContinue();

        bubblesPlayerController.canShoot = true;

        base.ContinueMiniGame();
    }

    public override void QuitMiniGame()
    {
        // Counted here, when the player quits.
        minigameStatus.gamesPlayed++;

        base.QuitMiniGame();
    }
}
