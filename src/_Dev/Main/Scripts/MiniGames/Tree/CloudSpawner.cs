/*
 * Spawns a random cloud prefab under the game board, one screen width either side horizontally and
 * about two screen heights up. It then slides the cloud to the right over 70 to 80 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class CloudSpawner : MonoBehaviour
{
    public GameObject gameBoard;
    public GameObject[] cloudPrefabs;
    
    public void SpawnCloud() {
        GameObject cloud = Instantiate(cloudPrefabs[Random.Range(0, cloudPrefabs.Length)], new Vector3(Random.Range(-Screen.width, Screen.width), Random.Range(Screen.height * 2, Screen.height * 2 + 100)), Quaternion.identity, gameBoard.transform);
        cloud.transform.DOLocalMoveX(transform.position.x + Screen.width * 2, Random.Range(70, 80));
    }
}
