/*
 * Builds and scrolls the traffic board. logicalBoard is a list of row types, and a prefab is made
 * for each row in list order under tilesParent. Rows are generated so that the player's progress
 * (player.logicPos) sets how long a run of equal rows may grow. The whole board moves down at
 * boardSpeed; the player's steps raise that speed, and the start, end, continue and slow calls
 * change or restore it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using EazyTools.SoundManager;

public class TrafficBoardGameController : MonoBehaviour
{
    /// <summary>
    /// This is the live scroll speed, and it stays 0 until BoardStart is called.
    /// </summary>
    float boardSpeed = 0;

    [SerializeField] float initialBoardSpeed;
    [SerializeField] float boardSpeedPerTile;
    [SerializeField] float maxBoardSpeed;

    [Space]
    [SerializeField] int initialGrassCount;

    /// <summary>
    /// Entries 0 to 11 are read: 0 and 4 to 11 are grass variants, and 1 to 3 are the river, road
    /// and train rows.
    /// </summary>
    [SerializeField] GameObject[] tilesTerrainPrefabs = null;

    public Transform boardParent = null;
    public Transform tilesParent = null;

    /// <summary>
    /// Each index is one row, matched by TrafficPlayerController.logicPos.
    /// </summary>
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

        // The last row is skipped because InstantiateTile reads index+1 to pick a grass variant.
        // Each new row is built only after the row above it exists.
        for (int i = 0; i < logicalBoard.Count - 1; i++)
        {
            InstantiateTile(i);
        }
    }

    public void CreateNewTile()
    {
        AddLogicTile();
        // The row before the new last one is built, which is the row left unbuilt earlier, so the
        // board always stays one generated row ahead.
        InstantiateTile(logicalBoard.Count - 2);
    }

    public void AddLogicTile()
    {
        bool canAdd = false;

        int countIndex = 1;

        int pengaBonus = 0;

        // pengaBonus grows from 0 to 3 as the player passes rows 10, 20 and 40.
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
            // Strict mode alternates between grass and a row type cast from 1, 2 or 3
            // (Random.Range with ints excludes 4). Strict mode is reached as soon as countIndex
            // exceeds pengaBonus, so with a bonus of 0 it always applies. The list needs at least
            // one row before the first call, which initialGrassCount must provide.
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
                // This walks back through the run of equal rows at the end of the list. For
                // example, with pengaBonus 2 and the last three rows equal, countIndex reaches 3
                // and forces strict mode, so a run can reach at most pengaBonus+1 rows. If two
                // rows differ first, the freer rules below apply.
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
                        // A river row may repeat, or it may be followed by grass, with even odds.
                        case TileType.RIVER:
                            TileType[] tilesR = { TileType.GRASS, TileType.RIVER };
                            logicalBoard.Add(tilesR[UnityEngine.Random.Range(0, tilesR.Length)]);
                            break;
                        case TileType.ROAD:
                            TileType[] tilesC = { TileType.GRASS, TileType.ROAD };
                            logicalBoard.Add(tilesC[UnityEngine.Random.Range(0, tilesC.Length)]);
                            break;
                        // A train row is always followed by grass.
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
            // The grass prefab is chosen from its neighbours: the row before it (treated as grass
            // at index 0) and the row after it. For example, river before and grass after picks
            // entry 8.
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
                    // When the row after is road or train, both share entry 5.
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
                // Each non-grass row also fills itself through its TrafficSpawner, with logs for
                // river, vehicles for road and trains for train.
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
            // Pressing Space reloads the traffic minigame scene.
            SceneLoader.I.Load("TrafficMiniGameScene");
        }

        // The whole board, including the player parented to it, moves down by boardSpeed units per
        // second.
        boardParent.transform.position += Vector3.down * boardSpeed * Time.deltaTime;
    }

    #region Subscribed Events stops/continue

    public void BoardStart()
    {
        boardSpeed = initialBoardSpeed;
    }

    /// <summary>
    /// The speed reached so far is stored as the new start speed, so BoardContinue resumes at that
    /// speed instead of the inspector value.
    /// </summary>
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

    /// <summary>
    /// The speed is checked before it is raised, so it can end one step above max. For example, max
    /// 10, speed 9.5 and step 1 give 10.5.
    /// </summary>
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
            // This saves the current speed and then eases down to 70% of it over 0.5 s, for
            // example from 100 to 70. The saved value is the one restored on exit and also the one
            // BoardContinue uses.
            DOTween.To(() => boardSpeed, x => boardSpeed = x, boardSpeed * 0.7f, 0.5f);
        }
        else
        {
            //to binck the normal speed
            DOTween.To(() => boardSpeed, x => boardSpeed = x, initialBoardSpeed, 0.5f);
        }
    }
}
