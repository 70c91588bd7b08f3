using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using EazyTools.SoundManager;

public class TimerMiniGameController : MonoBehaviour
{
    MiniGameManager miniGameManager;
    public Image timerFillerImage;
    public Image clockBar;

    float elapsedTime = 0.0f;
    float secondsforEnd = 5.0f;
    float secondsLimit = 30.0f;
    float secondsLimitMIN = 3.0f;

    bool lockEndGame = true;

    private void Awake()
    {
        miniGameManager = FindObjectOfType<MiniGameManager>();
        timerFillerImage.fillAmount = 1.0f;

        Sequence tik_tak_clock = DOTween.Sequence();
        DOTween.defaultEaseOvershootOrAmplitude = 1.08f;
        tik_tak_clock.Append(clockBar.transform.DORotate(new Vector3(0, 0, -90) , 0.7f).SetEase(Ease.OutElastic));

        tik_tak_clock.AppendInterval(0.3f)
            .SetLoops(-1, LoopType.Incremental);
    }

    void Update()
    {
        if (secondsforEnd > 0.0f)
        {
            if (miniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing)
            {
                secondsforEnd -= Time.deltaTime;
                timerFillerImage.fillAmount = (secondsforEnd / secondsLimit);

                if (secondsforEnd < secondsLimit * 0.2f)
                {
                    timerFillerImage.sprite = Resources.Load<Sprite>("Sprites/ProgressBars/timerBarFrontRed");
                }
                else if (secondsforEnd < secondsLimit * 0.4f)
                {
                    timerFillerImage.sprite = Resources.Load<Sprite>("Sprites/ProgressBars/timerBarFrontYellow");
                }
                else
                {
                    timerFillerImage.sprite = Resources.Load<Sprite>("Sprites/ProgressBars/timerBarFrontGreen");
                }

                if (secondsforEnd < secondsLimit * 0.3f)
                {
                    if (elapsedTime < 1.0f)
                    {
                        elapsedTime += Time.deltaTime;
                    }
                    else
                    {
                        elapsedTime = 0.0f;
                        SoundManager.I.PlaySound(AudioController.I.sfxMinigameCountDown);
                    }
                }
            }
        }
        else
        {
            if (lockEndGame)
            {
                lockEndGame = false;
                miniGameManager.EndMiniGame(GAMEOVER_REASON.TIMEOUT);
            }
        }
    }

    public void AddExtraTime(float timeToAdd)
    {
        secondsforEnd += timeToAdd;
        if (secondsforEnd > secondsLimit)
        {
            secondsforEnd = secondsLimit;
        }
    }

    public void SubstractSecondsToLimit(float timeToSubstract)
    {
        secondsLimit -= timeToSubstract;
        if(secondsLimit < secondsLimitMIN)
        {
            secondsLimit = secondsLimitMIN;
        }
    }

    public void SetCurrentTime(float timeToSet)
    {
        if (timeToSet > secondsLimit)
        {
            secondsforEnd = secondsLimit;
        }
        else
        {
            secondsforEnd = timeToSet;
        }
    }

    public void SetLimitTime(float limitTime)
    {
        secondsLimit = limitTime;
    }

    public float GetCurrentTime()
    {
        return secondsforEnd;
    }

    public void SetUnlockContinue()
    {
        lockEndGame = true;
    }
}

public class TileDestroyer : MonoBehaviour
{
    TrafficBoardGameController trafficBoardGameController;
    Transform limitTransformY = null;

    void Start()
    {
        trafficBoardGameController = FindObjectOfType <TrafficBoardGameController>();
        limitTransformY = GameObject.Find("TileDestroyer").transform;
    }

    void Update()
    {
        if (transform.position.y < limitTransformY.position.y)
        {
            if (gameObject.CompareTag("minigame.traffic.tile"))
            {
                GetComponent<Collider2D>().enabled = false;
                GetComponent<Image>().enabled = false;
                trafficBoardGameController.CreateNewTile();
                Destroy(this);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}

public class TrafficBoardGameController : MonoBehaviour
{
    float boardSpeed = 0;

    [SerializeField] float initialBoardSpeed;
    [SerializeField] float boardSpeedPerTile;
    [SerializeField] float maxBoardSpeed;

    [Space]
    [SerializeField] int initialGrassCount;

    [SerializeField] GameObject[] tilesTerrainPrefabs = null;

    public Transform boardParent = null;
    public Transform tilesParent = null;

    public List<TileType> logicalBoard;

    public TrafficPlayerController player;

    void Start()
    {
        InitBoardGame();
    }

    void InitBoardGame()
    {
        logicalBoard = new List<TileType>();

        for (int i = 0; i < initialGrassCount; i++)
        {
            logicalBoard.Add(TileType.GRASS);
        }

        for (int i = 0; i < 20; i++)
        {
            AddLogicTile();
        }

        for (int i = 0; i < logicalBoard.Count - 1; i++)
        {
            InstantiateTile(i);
        }
    }

    public void CreateNewTile()
    {
        AddLogicTile();
        InstantiateTile(logicalBoard.Count - 2);
    }

    public void AddLogicTile()
    {
        bool canAdd = false;

        int countIndex = 1;

        int pengaBonus = 0;

        if (player.logicPos > 10)
        {
            pengaBonus++;
        }
        if (player.logicPos > 20)
        {
            pengaBonus++;
        }
        if (player.logicPos > 40)
        {
            pengaBonus++;
        }
        // add logic tile
        do
        {
            if (countIndex > pengaBonus)
            {
                if (logicalBoard[logicalBoard.Count - 1] == TileType.GRASS)
                {
                    logicalBoard.Add((TileType)UnityEngine.Random.Range(1, 4));
                }
                else
                {
                    logicalBoard.Add(TileType.GRASS);
                }

                canAdd = true;
            }
            else
            {
                if (logicalBoard[logicalBoard.Count - countIndex] == logicalBoard[logicalBoard.Count - (countIndex + 1)])
                {
                    countIndex++;
                }
                else
                {
                    switch (logicalBoard[logicalBoard.Count - 1])
                    {
                        case TileType.GRASS:
                            logicalBoard.Add((TileType)UnityEngine.Random.Range(1, 4));
                            break;
                        case TileType.RIVER:
                            TileType[] tilesR = { TileType.GRASS, TileType.RIVER };
                            logicalBoard.Add(tilesR[UnityEngine.Random.Range(0, tilesR.Length)]);
                            break;
                        case TileType.ROAD:
                            TileType[] tilesC = { TileType.GRASS, TileType.ROAD };
                            logicalBoard.Add(tilesC[UnityEngine.Random.Range(0, tilesC.Length)]);
                            break;
                        case TileType.TRAIN:
                            logicalBoard.Add(TileType.GRASS);
                            break;
                    }

                    canAdd = true;
                }
            }

        }
        while (!canAdd);
    }

    void InstantiateTile(int logicTilePosition)
    {
        switch (logicalBoard[logicTilePosition])
        {
            case TileType.GRASS:
                TileType tileLeft;
                if (logicTilePosition > 0)
                {
                    tileLeft = logicalBoard[logicTilePosition - 1];
                }
                else
                {
                    tileLeft = TileType.GRASS;
                }
                TileType tileRight = logicalBoard[logicTilePosition + 1];

                if (tileLeft == TileType.GRASS && tileRight == TileType.GRASS)
                {
                    Instantiate(tilesTerrainPrefabs[0], tilesParent);
                }
                else if (tileLeft == TileType.GRASS && tileRight == TileType.RIVER)
                {
                    Instantiate(tilesTerrainPrefabs[4], tilesParent);
                }
                else if (tileLeft == TileType.GRASS)
                {
                    if (tileRight == TileType.ROAD || tileRight == TileType.TRAIN)
                    {
                        Instantiate(tilesTerrainPrefabs[5], tilesParent);
                    }
                }
                else if (tileLeft == TileType.RIVER && tileRight == TileType.RIVER)
                {
                    Instantiate(tilesTerrainPrefabs[6], tilesParent);
                }
                else if (tileLeft == TileType.RIVER && (tileRight == TileType.ROAD || tileRight == TileType.TRAIN))
                {
                    Instantiate(tilesTerrainPrefabs[7], tilesParent);
                }
                else if (tileLeft == TileType.RIVER && tileRight == TileType.GRASS)
                {
                    Instantiate(tilesTerrainPrefabs[8], tilesParent);
                }
                else if ((tileLeft == TileType.TRAIN || tileLeft == TileType.ROAD) && tileRight == TileType.RIVER)
                {
                    Instantiate(tilesTerrainPrefabs[9], tilesParent);
                }
                else if ((tileLeft == TileType.TRAIN || tileLeft == TileType.ROAD) && (tileRight == TileType.ROAD || tileRight == TileType.TRAIN))
                {
                    Instantiate(tilesTerrainPrefabs[10], tilesParent);
                }
                else if ((tileLeft == TileType.TRAIN || tileLeft == TileType.ROAD) && tileRight == TileType.GRASS)
                {
                    Instantiate(tilesTerrainPrefabs[11], tilesParent);
                }
                break;
            case TileType.RIVER:
                TrafficSpawner riverSpawner = Instantiate(tilesTerrainPrefabs[1], tilesParent).GetComponent<TrafficSpawner>();
                riverSpawner.Spawn(TrafficSpawner.SpawnObjectType.TRUNK);
                break;
            case TileType.ROAD:
                TrafficSpawner roadSpawner = Instantiate(tilesTerrainPrefabs[2], tilesParent).GetComponent<TrafficSpawner>();
                roadSpawner.Spawn(TrafficSpawner.SpawnObjectType.VEHICLE);
                break;
            case TileType.TRAIN:
                TrafficSpawner trainSpawner = Instantiate(tilesTerrainPrefabs[3], tilesParent).GetComponent<TrafficSpawner>();
                trainSpawner.Spawn(TrafficSpawner.SpawnObjectType.TRAIN);
                break;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SceneLoader.I.Load("TrafficMiniGameScene");
        }

        boardParent.transform.position += Vector3.down * boardSpeed * Time.deltaTime;
    }

    #region Subscribed Events stops/continue

    public void BoardStart()
    {
        boardSpeed = initialBoardSpeed;
    }

    public void BoardEnd()
    {
        initialBoardSpeed = boardSpeed;
        boardSpeed = 0;
    }

    public void BoardContinue()
    {
        boardSpeed = initialBoardSpeed;
    }

    #endregion

    public void IncreaseBoardSpeed()
    {
        if (boardSpeed < maxBoardSpeed)
        {
            boardSpeed += boardSpeedPerTile;
        }
    }

    //function to start the trap action 
    public void BoardSlow(bool active)
    {
        Debug.Log("Board Slow : " + active);
        if (active)
        {
            //for slow
            initialBoardSpeed = boardSpeed;
            DOTween.To(() => boardSpeed, x => boardSpeed = x, boardSpeed * 0.7f, 0.5f);
        }
        else
        {
            //to binck the normal speed
            DOTween.To(() => boardSpeed, x => boardSpeed = x, initialBoardSpeed, 0.5f);
        }
    }
}

public class TrafficCarBehavior : MonoBehaviour
{
    //The direction this sprite is pointed. Has only two options, right (default) or left
    Vector2 dir;

    //The distance the ray will go 
    float distance = 200;


    bool canSound = true;

    void Start()
    {
        if (transform.rotation.y != 0)
        {
            dir = Vector2.left;
        }
        else
        {
            dir = Vector2.right;
        }
    }
    void FixedUpdate()
    {
        //Cast a ray in "dir" only to "distance"
        RaycastHit2D[] hit = Physics2D.RaycastAll(transform.position, dir, distance);
        foreach (RaycastHit2D rayHit in hit)
        {
            //We see if the ray hit something and if it has the tag "Player" 
            if (rayHit.collider != null)
            {
                if (rayHit.collider.tag == "Player")
                {
                    if (canSound)
                    {
                        if (UnityEngine.Random.Range(0, 101) < 50)
                        {
                            SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficCarHorn1, 0.8f, 1f);
                        }
                        else
                        {
                            SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficCarHorn2, 0.8f, 1f);
                        }
                        canSound = false;
                    }
                }
            }
        }
        Debug.DrawRay(transform.position, dir * distance, Color.yellow, 0.05f);
    }
}

public class TrafficPlayerController : MonoBehaviour
{
    TrafficBoardGameController trafficBoardGameController;
    TrafficMiniGameManager trafficMiniGameManager;

    RectTransform rectTransform;
    float screenMovementLimit;
    float currentMovementLimit;
    Tween tweenMovement;

    bool isMoving = false;
    bool isInBranch = false;
    bool isDead = false;

    public bool startClick = false;

    public int logicPos = 1;
    int tileSize = 95;

    PlayerDirection currentDirection;

    Touch initTouch;
    bool swiped = false;

    bool tutorialOut = false;
    bool firstDrag = false;

    void Start()
    {
        trafficBoardGameController = FindObjectOfType<TrafficBoardGameController>();
        trafficMiniGameManager = FindObjectOfType<TrafficMiniGameManager>();
        rectTransform = GetComponent<RectTransform>();
        rectTransform.SetParent(trafficBoardGameController.boardParent.GetComponent<RectTransform>());

        screenMovementLimit = 380;
        currentMovementLimit = screenMovementLimit;
        tweenMovement = transform.DOLocalMoveY(trafficBoardGameController.tilesParent.localPosition.y + (tileSize * logicPos), 0.2f);

        currentDirection = PlayerDirection.UP;
    }

    void Update()
    {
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
            trafficMiniGameManager.minigameStatus.AddToCurrentScore(TrafficSpawner.currentStarValue);
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameStarCollect, 0.8f, 1.2f);
            Destroy(other.gameObject);
        }

        if (other.CompareTag("minigame.traffic.branch"))
        {
            isInBranch = true;
            tweenMovement.Complete();

            RectTransform parent = other.GetComponent<RectTransform>();
            rectTransform.SetParent(parent);

            transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);

            currentMovementLimit = parent.rect.width / 2;
        }

        if (other.CompareTag("minigame.traffic.car"))
        {
            if (!isDead)
            {
                TileType currentTile = trafficBoardGameController.logicalBoard[logicPos];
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
