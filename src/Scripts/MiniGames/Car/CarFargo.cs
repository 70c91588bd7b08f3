/*
 * Adds a side action that weaves without end between an adjacent lane and the x of the object's
 * parent. It updates positionSpawned at the start of each leg, so Car's lane-based hole scan
 * follows the car.
 */
using UnityEngine;
using DG.Tweening;

public class CarFargo : Car
{
    /// <summary>
    /// The parent captured in Awake serves as the home lane the weave returns to.
    /// </summary>
    Transform initialTransform = null;
    private void Awake()
    {
        initialTransform = transform.parent;
    }

    public override void StartAction() {
        base.Start();
        Transform targetLane = waveGeneratorController.GetAdjacentLanes(positionSpawned)[0];
        if (targetLane == null)
        {
            targetLane = waveGeneratorController.GetAdjacentLanes(positionSpawned)[1];
        }

        if (targetLane != null)
        {
            action = DOTween.Sequence();
            action.Append(transform.DOMoveX(targetLane.position.x, 0.8f).SetEase(Ease.InOutSine).OnStart(() =>
            {
                positionSpawned = targetLane;
            }));
            action.Append(transform.DOMoveX(initialTransform.position.x, 0.8f).SetEase(Ease.InOutSine).OnStart(() =>
            {
                positionSpawned = initialTransform;
            }));
            // A value of -1 repeats the sequence until StopAction or a swerve kills it.
            action.SetLoops(-1);
        }
    }
}
