/*
 * Moves one enemy train onto a circular track and keeps it circling. Start fixes the position,
 * randomizes lapDuration and caches the first child as the train body. Run moves to center in a
 * third of a lap and then starts an endless rotation. StopTrain and PlayTrain pause and resume
 * that rotation. FixedUpdate honks once per lap when a ray along the body's up axis hits the
 * player.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;


public class TrainEnemy : MonoBehaviour {
    public GameObject center;
    public float lapDuration;
    public bool invertDir;
    Tween tweenRotation;

    GameObject train;

    bool canSound = true;

    private void Start() {
            float y = -42;
            float x = 1445.1327f;
            Vector3 vectorPos = new Vector3(x, y, 0);
            transform.position = vectorPos;
        // Float Random.Range includes both ends, so a lapDuration of 6 becomes a value from 5 to
        // 7.
        lapDuration = UnityEngine.Random.Range(lapDuration - 1, lapDuration + 1);
        train = transform.GetChild(0).gameObject;
    }

    public void Run() {
        // -1 gives a negative z angle (clockwise) by default; invertDir makes it +1.
        int inv = -1;

        if (invertDir) {
            inv = 1;
        }

        transform.DOMove(center.transform.position, lapDuration / 3).SetEase(Ease.Linear).OnComplete(() =>
        {
            // Incremental looping adds another 360° each loop so the rotation never snaps back.
            // Each finished lap sets canSound back to true so the horn can play again.
            tweenRotation = transform.DORotate(new Vector3(0f, 0f, (360f * inv)), lapDuration, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).OnStepComplete(() => {
                canSound = true;
            });
        });
    }

    public void StopTrain() {
        // tweenRotation is only assigned once the approach move completes, so StopTrain and
        // PlayTrain need that to have happened first.
        tweenRotation.Pause();
    }

    public void PlayTrain() {
        tweenRotation.Play();
    }

    void FixedUpdate() {
        float distance = 300;
        Vector3 dir = train.transform.up;
        RaycastHit2D[] hit;
        hit = Physics2D.RaycastAll(train.transform.position, dir, distance);
        foreach (RaycastHit2D hitObject in hit) {
            if(hitObject.collider != null && hitObject.collider.tag == "Player" && canSound) {
                if (UnityEngine.Random.Range(0, 101) < 50) {
                SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrainTrainHorn, .8f);
                } else {
                    SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrainTrainHorn, .8f);
                }
                canSound = false;
            }
        }
    }
}
