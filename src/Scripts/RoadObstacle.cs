using DG.Tweening;
using UnityEngine;

public class RoadObstacle : RoadElement
{
    override public void Start()
    {
        base.Start();
        /*Move from the spawn to one position on top*/
        movement = transform.DOMoveY(limit.transform.position.y, carBoardGameController.GetRelativeRoadDuration(distanceToLimit)).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
