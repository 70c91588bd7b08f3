/*
 * Each frame, compares this object's height with the height of the scene object named
 * TileDestroyer. Once the object drops below it, a board tile is hidden and the board generates
 * one more row, while any other object is destroyed outright.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using EazyTools.SoundManager;

public class TileDestroyer : MonoBehaviour
{
    TrafficBoardGameController trafficBoardGameController;
    Transform limitTransformY = null;

    void Start()
    {
        trafficBoardGameController = FindObjectOfType <TrafficBoardGameController>();
        // This runs only once, so the scene must contain an object named TileDestroyer; otherwise
        // Find returns null and reading its transform throws.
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
                // Only this component is removed, so the hidden tile object remains but stops
                // running this check, and it cannot request another row a second time.
                Destroy(this);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
