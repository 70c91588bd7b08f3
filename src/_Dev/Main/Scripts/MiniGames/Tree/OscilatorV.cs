/*
 * Bobs the object up by offset and back, one second each way, forever.
 */
using DG.Tweening;
using UnityEngine;

public class OscilatorV : MonoBehaviour
{
    public float offset;

    void Start() {
        transform.DOLocalMoveY(gameObject.transform.localPosition.y + offset, 1f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }
}
