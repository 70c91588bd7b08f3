/*
 * An enemy car that, once its action starts, picks at random one of the first two lanes
 * GetAdjacentLanes returns for its spawn lane, and slides there on touching a
 * minigame.car.actioncobra trigger.
 */
using UnityEngine;
using DG.Tweening;

public class CarCobra : Car
{
    Transform targetLane;
    public override void StartAction()
    {
        base.Start();
        targetLane = waveGeneratorController.GetAdjacentLanes(positionSpawned)[Random.Range(0, 2)];
    }
    public override void OnTriggerEnter2D(Collider2D col)
    {
        base.OnTriggerEnter2D(col);
        switch (col.gameObject.tag)
        {
            case "minigame.car.actioncobra":
                if(targetLane != null)
                {
                    action = DOTween.Sequence();
                    // Faster traffic swerves faster: at timeScale 1.3 the slide takes 0.8 − 0.3 =
                    // 0.5 s, and the reached lane becomes positionSpawned.
                    action.Append(transform.DOMoveX(targetLane.position.x, 0.8f - (movement.timeScale - 1))
                        .SetEase(Ease.InOutSine));
                    positionSpawned = targetLane;
                }
                break;
        }
    }
}
