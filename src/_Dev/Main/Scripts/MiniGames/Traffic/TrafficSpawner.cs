/*
 * Runs the traffic mini-game's spawning. Each call to the public Spawn(type) places a star at a
 * random horizontal offset. It then picks the next spawn point, computes how long the crossing
 * takes, and starts the private Spawn loop. That loop creates a random prefab of the chosen kind,
 * slides it across to the mirrored x and destroys it on arrival. It then schedules itself again
 * after a random delay. Every repeat reuses the spawn point, duration and type stored by the last
 * public call.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class TrafficSpawner : MonoBehaviour
{
    /// <summary>
    /// Static, so the alternation between the two spawn points is shared by every TrafficSpawner
    /// instance, not kept per spawner.
    /// </summary>
    private static bool pair;
    public enum SpawnObjectType { VEHICLE, TRAIN, TRUNK}

    /// <summary>
    /// Used as a 1-based index into starPrefabs, so it must stay between 1 and starPrefabs.Length.
    /// </summary>
    public static int currentStarValue = 1;

    public float minDuration;
    public float maxDuration;

    [SerializeField] Transform[] spawners;
    [SerializeField] GameObject[] trafficVehiclesPrefabs;
    [SerializeField] GameObject[] trafficTrainsPrefabs;
    [SerializeField] GameObject[] trafficTrunksPrefabs;
    [SerializeField] GameObject[] starPrefabs;

    public SpawnObjectType spawnObjectType;

    Transform spawnTransform;

    float duration;

    public void Spawn(SpawnObjectType spawnObjectType)
    {
        if (UnityEngine.Random.Range(0, 101) > -1)
            {
                // Random.Range with ints excludes the max, so x is 96, 192 or 288 before the sign
                // flip.
                float x = 96 * UnityEngine.Random.Range(1, 4);
                // 50 of the 101 possible values are below 50, so the offset is negated slightly
                // less than half the time.
                if (UnityEngine.Random.Range(0, 101) < 50)
                {
                    x = x * -1;
                }
                GameObject star = Instantiate(starPrefabs[currentStarValue - 1], gameObject.transform);
                star.transform.localPosition = new Vector3(x, 0, 0);
            }
        if (pair)
        {
            spawnTransform = spawners[0];
        }
        else
        {
                spawnTransform = spawners[1];
        }
        pair = !pair;

        this.spawnObjectType = spawnObjectType;

        TrafficPlayerController trafficPlayerController = FindObjectOfType<TrafficPlayerController>();

        if (this.spawnObjectType != SpawnObjectType.TRUNK)
        {
            // Non-trunk crossings speed up with the player's logicPos, floored at half the base
            // value. For example, minDuration 4 at logicPos 3 gives 4 - 1.2 = 2.8. At logicPos 6
            // it gives 1.6, which is clamped up to 2.
            duration = UnityEngine.Random.Range(Mathf.Clamp(minDuration - (minDuration / 10 * trafficPlayerController.logicPos), minDuration / 2, minDuration), Mathf.Clamp(maxDuration - (maxDuration / 10 * trafficPlayerController.logicPos), maxDuration / 2, maxDuration));
        }
        else
        {
            duration = UnityEngine.Random.Range(minDuration, maxDuration);
        }

        Spawn();
    }

    GameObject GetRandomSpawnObjectType() {
        switch (spawnObjectType) {
            case SpawnObjectType.VEHICLE:
                return trafficVehiclesPrefabs[UnityEngine.Random.Range(0, trafficVehiclesPrefabs.Length)];
            case SpawnObjectType.TRAIN:
                return trafficTrainsPrefabs[UnityEngine.Random.Range(0, trafficTrainsPrefabs.Length)];
            case SpawnObjectType.TRUNK:
                return trafficTrunksPrefabs[UnityEngine.Random.Range(0, trafficTrunksPrefabs.Length)];
        }

        return null;
    }

    void Spawn()
    {
        // Parented to this object, so the local-space tween below is measured in the same space as
        // the spawn point's local x.
        GameObject go = Instantiate(GetRandomSpawnObjectType(), spawnTransform.position, spawnTransform.rotation, gameObject.transform);
        // Travels to the negated local x of the spawn point, the mirror of where it started.
        go.transform.DOLocalMoveX(spawnTransform.localPosition.x * -1f, duration).SetEase(Ease.Linear).OnComplete(() => Destroy(go));
        Sequence seq = DOTween.Sequence();
        if (spawnObjectType == SpawnObjectType.TRUNK) {
            seq.AppendInterval(UnityEngine.Random.Range(3f,4.5f));
        } else if (spawnObjectType == SpawnObjectType.TRAIN) {
            seq.AppendInterval(UnityEngine.Random.Range(1.2f,5f));
        } else if (spawnObjectType == SpawnObjectType.VEHICLE) {
            seq.AppendInterval(UnityEngine.Random.Range(1.6f,3f));
        }
        seq.AppendCallback(() => {
            // The loop keeps running only while this object's Image is enabled. Disabling the
            // Image ends the chain after the current wait, and this object must carry an Image
            // component.
            if (this.GetComponent<UnityEngine.UI.Image>().enabled) {
                Spawn();
            }
        });
    }
}
