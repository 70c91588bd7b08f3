/*
 * Drives a road car straight down to the "Destroyer" object and destroys it on arrival. Each
 * frame, while flagged first, it asks the wave generator for a new wave once it drops below the
 * player. Every third frame it checks its own lane for holes and swerves into an adjacent lane
 * when one is close. A hole trigger or an enemy-car collision crashes it: any side action stops,
 * the downward tween restarts from the current height and the sprite changes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using EazyTools.SoundManager;

public class Car : RoadElement
{
    /// <summary>
    /// Side movement that subclasses build in StartAction; StopAction kills it, and so does a
    /// swerve.
    /// </summary>
    public Sequence action;

    [SerializeField]
    private Sprite spriteCrashed;
    public bool crashed = false;

    /// <summary>
    /// True while a swerve tween runs. It blocks a second swerve until that tween's OnComplete
    /// clears it.
    /// </summary>
    private bool detected = false;

    public override void Start()
    {
        base.Start();
        // The first run gets 1.3 extra seconds on top of the road duration for its distance.
        // Destroying the object on arrival also removes it from the generator's list through
        // RoadElement.OnDestroy.
        movement = transform.DOMoveY(limit.transform.position.y, carBoardGameController.GetRelativeRoadDuration(distanceToLimit) + 1.3f).SetEase(Ease.Linear).OnComplete(delegate
        {
            Destroy(gameObject);
        }
        );
    }

    private void Update()
    {
        if (imTheFirst)
        {
            if(transform.position.y < player.gameObject.transform.position.y)
            {
                waveGeneratorController.GenereateWave();
                // Cleared so that the wave request fires only once for this element.
                imTheFirst = false;
            }

        }

        // On frames that are not a multiple of 3 the list stays empty, so the avoidance below is
        // skipped.
        List<GameObject> sameLaneElements = new List<GameObject>();
        if (Time.frameCount % 3 == 0)
        {
            // The lane key is the text after the first '-' in the spawn point's name, so these
            // names need a '-' or the index fails.
            string currentLane = positionSpawned.gameObject.name.Split('-')[1];
            sameLaneElements = waveGeneratorController.elementsInTheScreen.Where(e => e.GetComponent<RoadElement>().positionSpawned.gameObject.name.Split('-')[1] == currentLane).ToList();
        }
        if (sameLaneElements.Count > 0)
        {
            //Sort elements
            sameLaneElements = sameLaneElements.Where(e => e.tag == "minigame.car.hole").OrderBy(e => e.transform.position.y).ToList();
            if (sameLaneElements.Count > 0)
            {
                // The distance is absolute, so a hole up to 600 units above or below counts.
                if (Mathf.Abs(sameLaneElements[0].transform.position.y - transform.position.y) < 600)
                {
                    // The first adjacent lane is preferred and the second is used only when the
                    // first is null.
                    Transform adjacentLane = waveGeneratorController.GetAdjacentLanes(positionSpawned)[0];
                    if (adjacentLane == null)
                    {
                        adjacentLane = waveGeneratorController.GetAdjacentLanes(positionSpawned)[1];
                    }

                    if (!detected && action != null)
                    {
                        action.Kill(false);
                    }

                    if (!detected && adjacentLane != null)
                    {
                        // The duration shrinks as the main tween speeds up: a timeScale of 1 gives
                        // 0.3 s and 1.2 gives 0.1 s.
                        transform.DOMoveX(adjacentLane.position.x, 0.3f - (movement.timeScale - 1))
                            .SetEase(Ease.Linear)
                            .OnComplete(() =>
                            {
                                detected = false;
                            });
                        // Reassigning the lane makes later scans compare against the lane the car
                        // is moving into.
                        positionSpawned = adjacentLane;
                        detected = true;
                    }
                }
            }
        }
    }

    public virtual void StartAction() { }

    public void StopAction()
    {
        if (action != null)
        {
            action.Kill(false);
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D col)
    {
        switch (col.gameObject.tag)
        {
            case "minigame.car.hole":
                Crash();
                break;
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "minigame.car.enemycar")
        {
            Crash();
        }
    }

    public void Crash()
    {
        crashed = true;
        StopAction();


        movement.Kill(false);

        // This is measured from the current height, so the new tween covers only the road left,
        // without the 1.3 s margin.
        distanceToLimit = transform.position.y - limit.transform.position.y;

        movement = transform.DOMoveY(limit.transform.position.y, carBoardGameController.GetRelativeRoadDuration(distanceToLimit))
            .SetEase(Ease.Linear)
            .OnComplete(delegate
            {
                Destroy(gameObject);
            }
        );

        // The object must carry a SpriteRenderer.
        GetComponent<SpriteRenderer>().sprite = spriteCrashed;
    }
}
