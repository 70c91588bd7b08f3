/*
 * Runs one cup in a pick-the-ball minigame. Awake finds the scene's minigame manager and board
 * controller, and the board marks which cups hold the ball through SetBall. A click spends the
 * controller's single player action and raises the cup. If the cup hides the ball, stars fly out,
 * the score goes up and the next level starts. If it does not, the cups that hold the ball are
 * revealed and the minigame ends in failure.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using MobileNative.Toast;
using UnityEngine;

public class FindCup : MonoBehaviour
{
    FindMiniGameManager findMiniGameManager;
    FindBoardGameController findBoardGameController;
    
    public GameObject goCup;
    public GameObject goBall;

    bool haveBall;
    public bool isMoving;
    public bool isUp;
    public Vector2 positionInLogicalBoardCup;
    /// <summary>
    /// The same world distance is used to rise in Show and to fall in Hide, so each up-down cycle
    /// returns the cup to where it started.
    /// </summary>
    float showHeight = 85;
    float duration = 0.2f;
    private void Awake()
    {
        isUp = false;
        isMoving = false;
        // FindObjectOfType returns null when no such object is in the scene, and the GetComponent
        // call on that null throws.
        findMiniGameManager = FindObjectOfType<FindMiniGameManager>().GetComponent<FindMiniGameManager>();
        findBoardGameController = FindObjectOfType<FindBoardGameController>().GetComponent<FindBoardGameController>();
        transform.transform.localPosition = Vector2.zero;
    }

    public void Show()
    {
        // isUp flips at once rather than when the tween ends, so a second Show during the rise
        // adds no extra height.
        if (!isUp)
        {
            goCup.transform.DOMoveY(goCup.transform.position.y + showHeight, duration).SetEase(Ease.InOutBack);
            isUp = true;
        }
    }

    public void Hide()
    {
        if (isUp)
        {
            goCup.transform.DOMoveY(goCup.transform.position.y - showHeight, duration).SetEase(Ease.OutSine);
            isUp = false;
        }
    }

    void OnMouseDown()
    {
        if (findMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Paused)
        {
            return;
        }

        if (!findBoardGameController.playerActionEnabled)
        {
            return;
        }

        /*don't let the player have more than one action*/
        findBoardGameController.playerActionEnabled = false;
        // Clicking a raised cup only lowers it, and playerActionEnabled stays false afterwards.
        if (isUp)
        {
            Hide();
        }
        else
        {
            Show();
            if (haveBall)
            {
                // Each loop plays a sound and spawns a star at the ball. The star grows toward
                // half scale, rises to 300 above the cup and fades over 1.5s, then adds 1 to the
                // score. With pointValue 3, stars spawn at 0, 0.2 and 0.4s, and the last one
                // scores at 1.9s.
                Sequence s = DOTween.Sequence();
                s.AppendCallback(() =>
                {
                    Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxMinigameStarCollect, 0.8f, 1.2f);
                    GameObject star = new GameObject("star");
                    star.transform.position = goBall.transform.position;
                    SpriteRenderer sr = star.AddComponent<SpriteRenderer>();

                    float timeToStar = 1.5f;
                    sr.sprite = findBoardGameController.starSprite;
                    star.transform.DOScale(Vector3.one * 0.5f, timeToStar);
                    star.transform.DOMoveY(transform.position.y + 300, timeToStar);
                    sr.DOFade(0, timeToStar).OnComplete(() =>
                    {
                        findMiniGameManager.minigameStatus.AddToCurrentScore(1);
                        Destroy(star);
                    });
                });
                s.AppendInterval(0.2f);
                s.SetLoops(findMiniGameManager.pointValue);
                findBoardGameController.character.AnimationState.SetAnimation(0, "jump", false);
                findBoardGameController.character.AnimationState.AddAnimation(0, "minigames_idle", true, 0f);
                // Passing false lets the time scale affect this delay. The reveal delay below
                // passes true, so it ignores the time scale.
                DOVirtual.DelayedCall(1.5f, () =>
                {
                    findBoardGameController.PlayNextLevel();
                }, false);
            }
            else
            {
                // After 1s, every cup that holds the ball is raised, including this one if it
                // does. The failure follows at 2s.
                DOVirtual.DelayedCall(1f, () =>
                {
                    foreach (FindCup cup in findBoardGameController.logicalBoardCup)
                    {
                        if (cup.haveBall)
                        {
                            cup.Show();
                        }
                    }
                }, true);
                findBoardGameController.character.AnimationState.SetAnimation(0, "minigames_no", false);
                findBoardGameController.character.AnimationState.AddAnimation(0, "minigames_idle", true, 0f);

                DOVirtual.DelayedCall(2f, () =>
                {
                    findMiniGameManager.EndMiniGame(GAMEOVER_REASON.FAIL);
                }, false);
            }
        }
    }

    public void SetBall(bool enable)
    {
        // The visible ball and haveBall are set together, so what the player sees matches what
        // OnMouseDown checks.
        goBall.GetComponent<SpriteRenderer>().enabled = enable;
        haveBall = enable;
    }

    public bool haveTheBall()
    {
        return haveBall;
    }

    enum CUP_COLORS
    {
        BLUE,
        RED,
        GREEN,
        YELLOW,
        ORANGE
    }
}
