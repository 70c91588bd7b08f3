/*
 * Spawns waves of road obstacles and powerups at spawn points named with two dash-separated
 * numbers. GenereateWave draws obstacles from a probability-weighted pool filtered by
 * currentDifficulty and places them on distinct points. It starts the cars, marks one as first,
 * adds powerups, and every wavesPerLevel waves raises difficulty and global velocity.
 * GetAdjacentLanes finds neighbouring points by building names from the same two numbers.
 */
using DG.Tweening;
using MobileNative.Toast;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveGeneratorController : MonoBehaviour
{
    public int currentDifficulty;
    public int maxDifficulty;
    [Space] public int wavesPerLevel;
    public float accelerationPerLevel;

    [SerializeField] Transform spawnPointsParent;
    [SerializeField] GameObject[] powerups;
    [SerializeField] GameObject[] obstacles;
    /// <summary>
    /// Filled in Awake from the direct children of spawnPointsParent, so it is ready before any
    /// wave.
    /// </summary>
    List<Transform> spawnPoints;
    CarBoardGameController carBoardGameController;
    int waveSpawnedCount = 0;
    [HideInInspector]
    public List<GameObject> elementsInTheScreen;
    private void Awake()
    {
        spawnPoints = new List<Transform>();
        foreach (Transform t in spawnPointsParent) {
            spawnPoints.Add(t);
        }
        elementsInTheScreen = new List<GameObject>();
    }

    void Start()
    {
        carBoardGameController = FindObjectOfType<CarBoardGameController>();
    }

    public void GenereateWave()
    {
        List<GameObject> possibleObstacles = new List<GameObject>();

        // An obstacle with probability 3 enters the pool three times, which weights the uniform
        // picks below.
        foreach (GameObject obj in obstacles)
        {
            if(obj.GetComponent<RoadElement>().difficulty <= currentDifficulty)
            {
                for(int i = 0; i < obj.GetComponent<RoadElement>().probability; i++)
                {
                    possibleObstacles.Add(obj);
                }
            }
        }

        GameObject[] randomObstacles;
        bool hasMinimumCars = false;
        // Draws repeat until the wave holds at least one car.
        do
        {
            // Picks one to three obstacles: an integer 1–3 plus a fraction up to difficulty / 10,
            // clamped to 3 and rounded up; at difficulty 5, 2 + 0.3 becomes 3.
            int randomObstaclesSize = Mathf.CeilToInt(Mathf.Clamp(UnityEngine.Random.Range(1, 4) + UnityEngine.Random.Range(0f, (currentDifficulty / 10f)), 1f, 3f));

            randomObstacles = new GameObject[randomObstaclesSize];

            for (int i = 0; i < randomObstacles.Length; i++)
            {
                randomObstacles[i] = possibleObstacles[UnityEngine.Random.Range(0, possibleObstacles.Count)];
            }

            
            foreach (GameObject go in randomObstacles)
            {
                Car car = go.GetComponent<Car>();
                if (car != null)
                {
                    hasMinimumCars = true;
                    break;
                }
            }
        } while (!hasMinimumCars);

        List<Transform> grid = new List<Transform>();
        List<string> columnsPicked = new List<string>();
        List<string> columnsSkipped = new List<string>();
        for (int i = 0; i < randomObstacles.Length; i++) {
            Transform t;
            string lane;
            // A point is redrawn if it is already used, if its first name part is taken, or if its
            // second part was blocked by an earlier hole; a hole blocks only the picks that follow
            // it.
            do
            {
                t = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)];
                lane = t.name.Split('-')[0];
            } while (columnsSkipped.Contains(t.name.Split('-')[1]) || grid.Contains(t) || columnsPicked.Contains(lane));
            grid.Add(t);
            columnsPicked.Add(lane);

            if(randomObstacles[i].gameObject.tag == "minigame.car.hole")
            {
                columnsSkipped.Add(t.name.Split('-')[1]);
            }
        }

        GameObject firstCarSpawn = null;
        for (int i = 0; i < randomObstacles.Length; i++) {
            GameObject goSpawned = Instantiate(randomObstacles[i], grid[i].position, Quaternion.identity, grid[i]);
            RoadElement roadElement = goSpawned.GetComponent<RoadElement>();
            roadElement.positionSpawned = grid[i];

            Car c = goSpawned.GetComponent<Car>();
            if(c != null)
            {
                int currentColumn = int.Parse(goSpawned.transform.parent.name.Split('-')[0].ToString());
                // The car on the point with the largest first-part number becomes first; on a tie
                // the earlier car stays.
                if (firstCarSpawn == null || currentColumn > int.Parse(firstCarSpawn.transform.parent.name.Split('-')[0].ToString()))
                {
                    firstCarSpawn = goSpawned;
                }
                c.StartAction();
            }
            elementsInTheScreen.Add(goSpawned);
        }

        if(firstCarSpawn != null)
        {
            firstCarSpawn.GetComponent<RoadElement>().setFirst(true);
        }

        // Powerups avoid obstacle points but may land on the same point as each other.
        int powerupsOnWave = currentDifficulty > 30 ? 2 : 1;
        for (int i = 0; i < powerupsOnWave; i++)
        {
            Transform powerupsSpawn;
            do
            {
                powerupsSpawn = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)];
            } while (grid.Contains(powerupsSpawn));
            Instantiate(powerups[UnityEngine.Random.Range(0, powerups.Length)], powerupsSpawn.position, Quaternion.identity, powerupsSpawn);
        }
        waveSpawnedCount++;

        /*Difficulty increasing*/
        if (waveSpawnedCount > 1 && waveSpawnedCount % wavesPerLevel == 0 && currentDifficulty < maxDifficulty)
        {
            currentDifficulty++;
            carBoardGameController.IncreaseGlobalVelocity(accelerationPerLevel);
        }
    }
    /// <summary>
    /// Returns [left, right] by looking up the second number minus and plus one within the same
    /// first number; for 2-1 that is 2-0 and 2-2, and a name that isn't found leaves its entry
    /// null.
    /// </summary>
    public Transform[] GetAdjacentLanes(Transform pos)
    {
        Transform[] lanes = new Transform[2];
        int columnRow = int.Parse(pos.name.Split('-')[0]);
        int lanePosition = int.Parse(pos.name.Split('-')[1]);

        GameObject left = GameObject.Find(columnRow + "-" + (lanePosition - 1));
        GameObject right = GameObject.Find(columnRow + "-" + (lanePosition + 1));

        if (left != null)
        {
            lanes[0] = left.transform;
        }

        if (right != null)
        {
            lanes[1] = right.transform;
        }
        return lanes;
    }
}
