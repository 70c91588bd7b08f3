/*
 * Links the find minigame to the player's saved status: the current score resets on start,
 * continuing rebuilds the board through PlayNextLevel(true), and quitting counts a game played.
 */
using UnityEngine;

public class FindMiniGameManager : MiniGameManager
{
    void Start()
    {
        minigameStatus = Singleton<PlayerController>.I.minigamesStatus.Find(x => x.id == (int)MINIGAME.FIND);
        minigameStatus.ResetCurrentScore();
    }

    public override void ContinueMiniGame()
    {
        FindObjectOfType<FindBoardGameController>().PlayNextLevel(true);
        base.ContinueMiniGame();
    }

    public override void QuitMiniGame()
    {
        minigameStatus.gamesPlayed++;
        base.QuitMiniGame();
    }
}
