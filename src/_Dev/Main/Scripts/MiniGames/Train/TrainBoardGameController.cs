/*
 * Spawns and controls the train board's enemy trains and the stars. Start caches the tagged stars
 * once, so stars created later are not reset. SpawnTrain creates, records and starts a train.
 * RunEnemyTrains pauses or resumes every recorded train together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrainBoardGameController : MonoBehaviour
{
    public GameObject[] trainsPrefabs;

    GameObject[] stars;

    [HideInInspector] List<GameObject> trains = new List<GameObject>();

    void Start()
    {
        stars = GameObject.FindGameObjectsWithTag("minigame.train.star");
    }

    public void SpawnTrain(int forceIdx = -1) {

        // A negative forceIdx, the default, picks a random prefab; a non-negative one must be a
        // valid index.
        GameObject train = Instantiate(trainsPrefabs[forceIdx >= 0 ? forceIdx : UnityEngine.Random.Range(0, trainsPrefabs.Length)]);
        TrainEnemy trainEnemy = train.GetComponent<TrainEnemy>();

        // Count is checked before Add, so this targets the second train spawned. Run uses this
        // value for its approach move before the train's Start randomizes it.
        if (trains.Count == 1) {
                trainEnemy.lapDuration = 6f;
        }

        trains.Add(train);

        trainEnemy.Run();
    }

    public void ResetStars() {
        foreach (GameObject star in stars) {
            star.GetComponent<SpriteRenderer>().enabled = true;
        }
    }

    public void RunEnemyTrains(bool run) {
        foreach (GameObject train in trains) {
            if (run) {
                train.GetComponent<TrainEnemy>().PlayTrain();
            } else {
                train.GetComponent<TrainEnemy>().StopTrain();
            }
        }
    }
}
