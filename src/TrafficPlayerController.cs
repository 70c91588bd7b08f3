/*
 * Moves the player token one tile (95 units) at a time on the scrolling traffic board and keeps
 * logicPos as its row index into logicalBoard. Input comes from taps, swipes or arrow keys. Each
 * move is a short tween that blocks further moves until it finishes, and each step up also speeds
 * up the board. Triggers handle stars, riding a branch, cars, a deadly bound and slow zones. Death
 * is caused by cars on road or train rows, by landing on a river row off a branch, or by the
 * deadly bound, and PlayerContinue revives the player on the next grass row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using EazyTools.SoundManager;

public class TrafficPlayerController : MonoBehaviour
{
    TrafficBoardGameController trafficBoardGameController;
    TrafficMiniGameManager trafficMiniGameManager;

    RectTransform rectTransform;
    /// <summary>
    /// This is the half-width of the horizontal range, in local x. currentMovementLimit switches to
    /// half a branch's width while the player rides a branch.
    /// </summary>
    float screenMovementLimit;
    float currentMovementLimit;
    /// <summary>
    /// The current tween is kept so that landing on a branch can complete it at once.
    /// </summary>
    Tween tweenMovement;

    bool isMoving = false;
    bool isInBranch = false;
    bool isDead = false;

    /// <summary>
    /// Set only when a press begins away from the UI; a touch must have it for its end to count as
    /// a tap.
    /// </summary>
    public bool startClick = false;

    /// <summary>
    /// For example, logicPos 1 places the player at tilesParent.y + 95 in Start.
    /// </summary>
    public int logicPos = 1;
    int tileSize = 95;

    PlayerDirection currentDirection;

    Touch initTouch;
    /// <summary>
    /// Allows only one swipe to act per touch; it is cleared when the touch ends.
    /// </summary>
    bool swiped = false;

    bool tutorialOut = false;
    /// <summary>
    /// Makes the first input check after Tutorial perform a single step up.
    /// </summary>
    bool firstDrag = false;

    void Start()
    {
        trafficBoardGameController = FindObjectOfType<TrafficBoardGameController>();
        trafficMiniGameManager = FindObjectOfType<TrafficMiniGameManager>();
        rectTransform = GetComponent<RectTransform>();
        // Parenting to the board makes the player scroll down with it.
        rectTransform.SetParent(trafficBoardGameController.boardParent.GetComponent<RectTransform>());

        screenMovementLimit = 380;
        currentMovementLimit = screenMovementLimit;
        tweenMovement = transform.DOLocalMoveY(trafficBoardGameController.tilesParent.localPosition.y + (tileSize * logicPos), 0.2f);

        currentDirection = PlayerDirection.UP;
    }

    void Update()
    {
        // Input is ignored while dead, until PlayerContinue clears the flag.
        if (isDead) { return; }

        CheckMoveInput();
    }

    public void Tutorial()
    {
        tutorialOut = true;
        firstDrag = true;
        Destroy(GameObject.Find("TutorialPad"));
        trafficMiniGameManager.InitMiniGame();
    }

    #region KeyBoard&Touch move
    void CheckMoveInput()
    {
        if (trafficMiniGameManager.GetCurrentMiniGameState() != MiniGameState.Playing)
        {
            return;
        }

        if (firstDrag)
        {
            firstDrag = false;
            MoveUp();
            return;
        }
        
        // GetMouseButton is true while the button is held. For the mouse, pointer id -1 is passed
        // to the UI check.
        if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            bool touchedOnUI = EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1);
            if (touchedOnUI)
            {
                Debug.Log("Clicked on the UI");
                return;
            }
            startClick = true;
        }

        foreach (Touch touch in Input.touches)
        {
            Debug.LogWarning("PHASE:"+ Time.frameCount+ "---> " + touch.phase);

            if (touch.phase == TouchPhase.Began)
            {
                initTouch = touch;
                bool touchedOnUI = EventSystem.current.IsPointerOverGameObject(touch.fingerId);
                if (touchedOnUI)
                {
                    return;
                }
                Debug.LogWarning("UI is touched? (Began) : " + touchedOnUI);
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                if (!swiped)
                {
                    // These deltas are start minus current. For example, a touch from (100,100) to
                    // (100,170) gives deltaY -70 and a distance of 70. That is above 50 and
                    // vertical with deltaY below 0, so the result is MoveUp. A downward swipe
                    // moves nothing, but it still sets swiped and so cancels the tap.
                    float deltaX = initTouch.position.x - touch.position.x;
                    float deltaY = initTouch.position.y - touch.position.y;
                    float distance = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);
                    bool isHorizontal = Mathf.Abs(deltaX) > Mathf.Abs(deltaY);

                    Debug.LogWarning("Distance " + distance);

                    if (distance > 50)
                    {
                        if (isHorizontal && deltaX > 0)
                        {
                            MoveLeft();
                        }
                        else if (isHorizontal && deltaX < 0)
                        {
                            MoveRight();
                        }
                        else if (!isHorizontal && deltaY < 0)
                        {
                            MoveUp();
                            Debug.LogWarning("MoveUP Swipe");
                        }
                        swiped = true;
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                bool touchedOnUI = EventSystem.current.IsPointerOverGameObject(touch.fingerId);
                Debug.LogWarning("UI is touched? (End) : " + touchedOnUI);

                if (!touchedOnUI)
                {
                    // A tap means a touch that ended off the UI, was not swiped and had started
                    // off the UI.
                    if (!swiped && startClick)
                    {
                        Debug.LogWarning("MoveUP Tap");
                        MoveUp();
                    }
                }
                initTouch = new Touch();
                swiped = false;
                startClick = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MoveLeft();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            MoveRight();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            MoveUp();
        }
    }
    #endregion

    /// <summary>
    /// Leaving a branch re-parents the player to the board and restores the screen-wide limit.
    /// logicPos is raised before the tween, so triggers hit during the jump already see the new
    /// row. When the tween finishes, the river check runs.
    /// </summary>
    public void MoveUp()
    {
        if (!isMoving)
        {
            if (isInBranch)
            {
                isInBranch = false;
                rectTransform.SetParent(trafficBoardGameController.boardParent.GetComponent<RectTransform>());

                currentMovementLimit = screenMovementLimit;
            }


            logicPos++;

            isMoving = true;
            tweenMovement = transform.DOLocalMoveY(rectTransform.localPosition.y + (tileSize), 0.1f).OnComplete(() =>
            {
                if (!isDead) { GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Minigames/Traffic/_petTrafficFrontNormal"); }
                OnRiverEnter();
                isMoving = false;
            });

            currentDirection = PlayerDirection.UP;
            GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Minigames/Traffic/_petTrafficFrontJump");
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

            trafficBoardGameController.IncreaseBoardSpeed();
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficMoveCat, 1f, 1f);
        }

    }

    public void MoveLeft()
    {
        if (!isMoving)
        {
            // The target x must stay within the limit. With a limit of 380, moving from -285 to
            // -380 is allowed, but moving from -380 to -475 is refused, which gives four steps to
            // each side of 0.
            if (rectTransform.localPosition.x - tileSize >= -currentMovementLimit)
            {
                isMoving = true;
                tweenMovement = transform.DOLocalMoveX(rectTransform.localPosition.x - tileSize, 0.1f).OnComplete(() =>
                {
                    if (!isDead) { GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Minigames/Traffic/_petTrafficSideNormal"); }
                    isMoving = false;
                });

                currentDirection = PlayerDirection.LEFT;
                GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Minigames/Traffic/_petTrafficSideJump");
                // A 180-degree turn around y mirrors the side sprite to face left.
                transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficMoveCat, 1f, 1f);
            }
        }
    }

    public void MoveRight()
    {
        if (!isMoving)
        {
            if (rectTransform.localPosition.x + tileSize <= currentMovementLimit)
            {
                isMoving = true;
                tweenMovement = transform.DOLocalMoveX(rectTransform.localPosition.x + tileSize, 0.1f).OnComplete(() =>
                {
                    if (!isDead) { GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Minigames/Traffic/_petTrafficSideNormal"); }
                    isMoving = false;
                });

                currentDirection = PlayerDirection.RIGHT;
                GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Minigames/Traffic/_petTrafficSideJump");
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

                SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficMoveCat, 1f, 1f);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("minigame.traffic.star"))
        {
            // The score gain comes from TrafficSpawner.currentStarValue, and the star object is
            // removed.
            trafficMiniGameManager.minigameStatus.AddToCurrentScore(TrafficSpawner.currentStarValue);
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameStarCollect, 0.8f, 1.2f);
            Destroy(other.gameObject);
        }

        if (other.CompareTag("minigame.traffic.branch"))
        {
            // isInBranch is set before Complete runs the pending up-move callback, so the river
            // check in it sees the branch and does not kill the player.
            isInBranch = true;
            tweenMovement.Complete();

            RectTransform parent = other.GetComponent<RectTransform>();
            rectTransform.SetParent(parent);

            // The player is placed at y 0 of the branch and limited to half the branch's width.
            transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);

            currentMovementLimit = parent.rect.width / 2;
        }

        if (other.CompareTag("minigame.traffic.car"))
        {
            if (!isDead)
            {
                TileType currentTile = trafficBoardGameController.logicalBoard[logicPos];
                // A car touch kills only on a road or train row. A hit on any other row is
                // ignored.
                if (currentTile == TileType.TRAIN || currentTile == TileType.ROAD)
                {
                    PlayerDead();

                    Sprite playerSprite = null;
                    switch (currentDirection)
                    {
                        case PlayerDirection.UP:
                            playerSprite = Resources.Load<Sprite>("Sprites/Minigames/Traffic/_petTrafficFrontDead");
                            break;
                        case PlayerDirection.LEFT:
                        case PlayerDirection.RIGHT:
                            playerSprite = Resources.Load<Sprite>("Sprites/Minigames/Traffic/_petTrafficSideDead");
                            break;
                    }
                    GetComponent<Image>().sprite = playerSprite;
                    // The end is delayed one second so the dead sprite stays visible first.
                    DOVirtual.DelayedCall(1.0f, () =>
                    {
                        trafficMiniGameManager.EndMiniGame(GAMEOVER_REASON.FAIL);
                    });

                    SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficRunOver, 0.8f, 1.0f);
                }
            }
        }

        if (other.CompareTag("minigame.traffic.deadlybound"))
        {
            PlayerDead();
            trafficMiniGameManager.EndMiniGame(GAMEOVER_REASON.FAIL);
        }

        if (other.CompareTag("minigame.traffic.actionboardslow"))
        {
            trafficBoardGameController.BoardSlow(true);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("minigame.traffic.actionboardslow"))
        {
            trafficBoardGameController.BoardSlow(false);
        }
    }

    /// <summary>
    /// Called after each upward move. A river row kills the player unless they are on a branch. The
    /// player fades out over 2 s, drawn at sorting order 1, before the game ends and the order goes
    /// back to 3.
    /// </summary>
    void OnRiverEnter()
    {
        if (!isInBranch && trafficBoardGameController.logicalBoard[logicPos] == TileType.RIVER && !isDead)
        {
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficWaterSplash, 0.8f, 1.0f);
            PlayerDead();
            GetComponent<Canvas>().sortingOrder = 1;
            GetComponent<Image>().DOFade(0, 2).OnComplete(() =>
            {
                trafficMiniGameManager.EndMiniGame(GAMEOVER_REASON.FAIL);
                GetComponent<Canvas>().sortingOrder = 3;
            });
        }
    }

    /// <summary>
    /// With the collider disabled, no further triggers fire. Re-parenting to the board stops the
    /// player riding a branch.
    /// </summary>
    void PlayerDead()
    {
        isDead = true;
        GetComponent<Collider2D>().enabled = false;
        rectTransform.SetParent(trafficBoardGameController.boardParent.GetComponent<RectTransform>());
    }

    public void PlayerContinue()
    {
        while (trafficBoardGameController.logicalBoard[++logicPos] != TileType.GRASS);
        rectTransform.localPosition = new Vector3(0, trafficBoardGameController.tilesParent.localPosition.y + (tileSize * logicPos), 0);
        rectTransform.rotation = Quaternion.identity;

        GetComponent<Collider2D>().enabled = true;
        GetComponent<Image>().DOFade(1, 0.5f);
        GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Minigames/Traffic/_petTrafficFrontNormal");
        
        // The board is shifted by minus the player's world y, and by 400 more while the board is
        // above -860. For example, player y 200 and board y -500 move the board by -600.
        float distance = gameObject.transform.position.y * -1;
        if (trafficBoardGameController.boardParent.position.y > -860.0f) 
        {
            distance -= 400.0f;
        }
        trafficBoardGameController.boardParent.transform.DOBlendableMoveBy(new Vector3(0, distance, 0), 0.5f);
        
        isMoving = false;
        isDead = false;
    }
}
