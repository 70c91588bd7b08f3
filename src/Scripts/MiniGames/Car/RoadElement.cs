/*
 * Base for every object spawned on the road. On Start it looks up the scene's controllers, the
 * player and the object named "Destroyer", and stores how far above that limit it sits, which
 * subclasses use to time the downward tween kept in movement. The wave generator can mark it first
 * through setFirst. On destruction it removes itself from the generator's list of on-screen
 * elements.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class RoadElement : MonoBehaviour
{
    public int difficulty;
    public int probability;

    [HideInInspector]
    public Transform positionSpawned;
    [HideInInspector]
    public bool imTheFirst = false;

    [HideInInspector]
    public CarMiniGameManager carMiniGameManager = null;
    [HideInInspector]
    public CarBoardGameController carBoardGameController = null;
    [HideInInspector]
    public PlayerCarMovement player = null;
    [HideInInspector]
    public WaveGeneratorController waveGeneratorController = null;

    [HideInInspector]
    public GameObject limit;
    [HideInInspector]
    public float distanceToLimit;

    /// <summary>
    /// Subclasses assign this; ToggleMovement pauses or resumes it.
    /// </summary>
    public Tween movement;

    public virtual void Start() {
        carMiniGameManager = FindObjectOfType<CarMiniGameManager>();
        carBoardGameController = FindObjectOfType<CarBoardGameController>();
        waveGeneratorController = FindObjectOfType<WaveGeneratorController>();
        player = FindObjectOfType<PlayerCarMovement>();
        limit = GameObject.Find("Destroyer");
        // The value is positive above the limit: y 1200 with the limit at -200 gives 1400.
        distanceToLimit = transform.position.y - limit.transform.position.y;
    }

    public void setFirst(bool isFirst)
    {
        imTheFirst = isFirst;
    }

    public void ToggleMovement()
    {
        movement.TogglePause();
    }

    private void OnDestroy()
    {
        // This keeps elementsInTheScreen to live objects, since Car's lane scan reads the
        // components of every entry.
        if (waveGeneratorController.elementsInTheScreen.Contains(gameObject))
        {
            waveGeneratorController.elementsInTheScreen.Remove(gameObject);
        }
    }
}
