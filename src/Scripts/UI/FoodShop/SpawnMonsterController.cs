/*
 * Every spawnTime seconds, creates a new Monster(1), adds it to monstersSpawnedFarm and picks a
 * random point inside this object's RectTransform rect.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnMonsterController : MonoBehaviour
{
    public int capacity = 0;
    public int farmLevel = 1;
    public float spawnTime;
    private int currentNumberMonsters;
    private List<Monster> monstersSpawnedFarm;

    // Use this for initialization
    void Start()
    {
        this.monstersSpawnedFarm = new List<Monster>();
        // Both getters ignore their level argument. They overwrite the Inspector values with 5
        // seconds and 30, so these must run before InvokeRepeating reads spawnTime.
        this.GetSpawnTime(farmLevel);
        this.GetCapacity(farmLevel);

        // The first spawn comes after one full interval, so with 5 s it happens at 5 s, then at 10
        // s, and so on.
        this.InvokeRepeating("SpawnMonster", spawnTime, spawnTime);
    }

    private void GetSpawnTime(int level)
    {
        spawnTime = 5f;
    }

    private void GetCapacity(int level)
    {
        capacity = 30;
    }

    private void SpawnMonster()
    {
        Monster monster = new Monster(1);
        this.monstersSpawnedFarm.Add(monster);

        Vector3 position = this.GetRandomSpawnPosition();

    }

    private Vector3 GetRandomSpawnPosition()
    {
        Vector3 position = Vector3.zero;

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();
        // The center minus half the width is the rect's left edge. Example: center 0 and width 200
        // give a range of -100 to 100. The values are in the rect's local space, while z is taken
        // from the world position.
        float minWidth = rt.rect.center.x - rt.rect.width / 2;
        float maxWidth = rt.rect.center.x + rt.rect.width / 2;

        float minHeight = (rt.rect.center.y - rt.rect.height / 2);
        float maxHeight = (rt.rect.center.y + rt.rect.height / 2);

        float randomWidth = Random.Range(minWidth, maxWidth);
        float randomHeight = Random.Range(minHeight, maxHeight);

        position.Set(randomWidth, randomHeight, this.transform.position.z);

        return position;
    }
}
