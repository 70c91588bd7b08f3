/*
 * Drives the player's train in a looping-track mini-game. An endless Z-rotation tween moves the
 * train, and each frame its playback rate is set from curSpeed, which brake, gas and normal tweens
 * ease toward. Arrow keys or UI buttons call the press and release handlers, and during the
 * tutorial state either press starts the game and the rotation. Trigger contacts count goals and
 * spawn trains, award stars, or end the game on a crash. TrainContinue brings the train back to
 * normal play.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.UI;

public class TrainPlayerController : MonoBehaviour
{
    /// <summary>
    /// Both are looked up in Start, so the handlers rely on Start having run first.
    /// </summary>
    TrainBoardGameController trainBoardGameController;
    TrainMiniGameManager trainMiniGameManager;

    public float speed;
    public bool controlable = false;
    public bool isDead = false;

    public Tween tweenRotation;
    Tween tweenSpeed;

    float curSpeed;

    Button redButton;

    /// <summary>
    /// These remember which control is held, so releasing one falls back to the other instead of to
    /// normal speed.
    /// </summary>
    bool leftPressed = false;
    bool rightPressed = false;

    /// <summary>
    /// This starts at -1, so the first goal crossing makes it 0 and spawns the first train.
    /// </summary>
    int level = -1;

    void Start()
    {
        trainBoardGameController = FindObjectOfType<TrainBoardGameController>();
        trainMiniGameManager = FindObjectOfType<TrainMiniGameManager>();

        // One turn takes 10 s at timeScale 1. With speed 1 and gas held, curSpeed nears 3 and a
        // turn takes about 3.3 s.
        tweenRotation = transform.DORotate(new Vector3(0f, 0f, -360f), 10f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        tweenRotation.Pause();

        // curSpeed starts at 0, so the train eases up to speed over 0.7 s.
        NormalSpeed();
        SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficTrainHorn, .8f);
    }

    private void Update()
    {
        // The speed tweens only change curSpeed, so the rotation follows them only through this
        // line.
        tweenRotation.timeScale = curSpeed;
        if (controlable)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                ButtonRedPressed();
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                ButtonGreenPressed();
            }
            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                ButtonRedReleased();
            }
            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                ButtonGreenReleased();
            }
        }
    }

    public void ButtonGreenPressed()
    {
        // A tutorial press starts the game, but it also accelerates only if controlable is true
        // after InitMiniGame.
        if (trainMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Tutorial) {
            trainMiniGameManager.InitMiniGame();
            tweenRotation.Play();
        }
        if (!controlable)
            return;
        rightPressed = true;
        SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrainTrainGas);
        AcelerateSpeed();
    }

    public void ButtonGreenReleased()
    {
        if (!controlable)
            return;
        rightPressed = false;
        // If the brake is still held, the train returns to braking rather than to normal speed.
        if (leftPressed) {
            DesacelerateSpeed();
        }
        else {
            NormalSpeed();
        }
    }

    public void ButtonRedPressed()
    {
        if (trainMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Tutorial) {
            trainMiniGameManager.InitMiniGame();
            tweenRotation.Play();
        }
        if (!controlable)
            return;
        SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrainTrainBrake);
        leftPressed = true;
        DesacelerateSpeed();
    }

    public void ButtonRedReleased()
    {
        if (!controlable)
            return;
        leftPressed = false;
        if (rightPressed) {
            AcelerateSpeed();
        }
        else {
            NormalSpeed();
        }
    }

    void DesacelerateSpeed()
    {
        ResetTween(tweenSpeed);
        // This eases from the current curSpeed, so the change is smooth mid-tween. For example,
        // with speed 3 the target is 1.
        tweenSpeed = DOTween.To(() => curSpeed, x => curSpeed = x, speed / 3, .7f).SetEase(Ease.OutQuad);
    }

    void AcelerateSpeed()
    {
        ResetTween(tweenSpeed);
        tweenSpeed = DOTween.To(() => curSpeed, x => curSpeed = x, speed * 3, .7f).SetEase(Ease.OutQuad);
    }

    void NormalSpeed()
    {
        ResetTween(tweenSpeed);
        tweenSpeed = DOTween.To(() => curSpeed, x => curSpeed = x, speed, .7f).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// A running speed tween is killed so that two tweens never write curSpeed at once. A null or
    /// finished tween is left alone.
    /// </summary>
    void ResetTween(Tween tween)
    {
        if (tween != null){
            if (tween.IsPlaying())
                tween.Kill();
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        Debug.Log("Collision");
        switch (other.tag)
        {
            case "minigame.train.goal":
                Debug.Log("Goal");
                // After the increment, a level of 0 spawns with 0, 3 and 6 spawn with -1, and 9
                // and 12 spawn with 1. Every goal resets the stars.
                level++;
                if (level == 0) {
                    trainBoardGameController.SpawnTrain(0);
                }
                else if (level == 3 || level == 6) {
                    trainBoardGameController.SpawnTrain(-1);
                }
                else if (level == 9) {
                    trainBoardGameController.SpawnTrain(1);
                } else if (level == 12) {
                    trainBoardGameController.SpawnTrain(1);
                }
                
                trainBoardGameController.ResetStars();
                break;
            
            case "minigame.train.star":
                // Only the sprite is hidden, and the star object stays in place.
                other.GetComponent<SpriteRenderer>().enabled = false;
                trainMiniGameManager.minigameStatus.AddToCurrentScore(trainMiniGameManager.pointValue);
                SoundManager.I.PlaySound(AudioController.I.sfxMinigameStarCollect, .8f, 1.2f);
                break;
            
            case "minigame.train.enemy":
                Debug.Log("Enemy");
                // isDead makes a crash end the game only once. The fail is reported after the 0.3
                // s camera shake completes.
                if (!isDead) {
                    isDead = true;
                    tweenRotation.Pause();
                    trainBoardGameController.RunEnemyTrains(false);
                    Camera.main.transform.DOPunchPosition(new Vector3(40f, 40, 0), .3f, 10, 1f).OnComplete(() => trainMiniGameManager.EndMiniGame(GAMEOVER_REASON.FAIL));
                    SoundManager.I.PlaySound(AudioController.I.sfxMinigameCarCrash, .8f);
                }
                
                break;
        }
    }

    public void TrainContinue() {
        Debug.Log("TrainContinue()");
        // This resets the global time scale and restarts the rotation from its start angle.
        // Clearing isDead lets a later crash end the game again.
        Time.timeScale = 1;
        tweenRotation.Restart();
        NormalSpeed();
        controlable = true;
        isDead = false;
    }
}
