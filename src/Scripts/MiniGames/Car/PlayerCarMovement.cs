/*
 * Controls the player car. While Playing, arrow keys or held on-screen buttons move it sideways,
 * and in the tutorial the first button press starts the game. Hitting an enemy car or a hole
 * crashes it: the sprite swaps, the engine stops, and the car slides down to the object named
 * Destroyer at road speed before the game ends as a failure. Oil wobbles it with control locked,
 * and stars add score. PlayerContinue undoes a crash and blinks the sprite while the collider is
 * off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EazyTools.SoundManager;

public class PlayerCarMovement : MonoBehaviour
{
    private CarBoardGameController carBoardGameController;
    private CarMiniGameManager carMiniGameManager;
    Vector3 initialPosition;
    /// <summary>
    /// World units per second, scaled by Time.deltaTime, so slow motion also slows steering.
    /// </summary>
    public float horizontalSpeed;

    [Space]
    private bool crashed = false;
    [SerializeField]
    private Sprite spriteCrashed;

    private Sprite spriteDefault;

    [Space]
    [SerializeField]
    private ParticleSystem smokeLeft, smokeRight;

    private bool leftPressed = false, rightPressed = false;

    private void Start()
    {
        carBoardGameController = FindObjectOfType<CarBoardGameController>();
        carMiniGameManager = FindObjectOfType<CarMiniGameManager>();
        initialPosition = transform.position;

        spriteDefault = GetComponent<SpriteRenderer>().sprite;
    }
    bool controlEnabled = true;
    void Update()
    {
        if (carMiniGameManager.GetCurrentMiniGameState() != MiniGameState.Playing || !controlEnabled)
        {
            return;
        }
        if (Input.GetKey(KeyCode.LeftArrow) || leftPressed)
        {
            // Assigning a Vector2 sets z to 0; holding both directions moves left, then right, in
            // the same frame.
            transform.position = new Vector2(Mathf.Clamp(transform.position.x - horizontalSpeed * Time.deltaTime, -190, 195), transform.position.y);
        }
        if (Input.GetKey(KeyCode.RightArrow) || rightPressed)
        {
            transform.position = new Vector2(Mathf.Clamp(transform.position.x + horizontalSpeed * Time.deltaTime, -195f, 195), transform.position.y);
        }
    }

    public void ButtonLeftPressed() {
        // In the tutorial the first press starts the minigame as well as steering.
        if (carMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Tutorial)
        {
            carMiniGameManager.InitMiniGame();
        }
        leftPressed = true;
    }

    public void ButtonLeftReleased(){
        leftPressed = false;
    }

    public void ButtonRightPressed() {
        if (carMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Tutorial)
        {
            carMiniGameManager.InitMiniGame();
        }
        rightPressed = true;
    }

    public void ButtonRightReleased(){
        rightPressed = false;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        switch (other.gameObject.tag)
        {
            case "minigame.car.enemycar":
                CarCrash();
                // The enemy car is crashed even when CarCrash returns early, and it must carry a
                // Car component.
                other.gameObject.GetComponent<Car>().Crash();
                break;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        switch (col.gameObject.tag)
        {
            case "minigame.car.star":
                SoundManager.I.PlaySound(AudioController.I.sfxMinigameStarCollect, 0.8f, 1.2f, false, 0);
                carMiniGameManager.minigameStatus.AddToCurrentScore(carMiniGameManager.pointValue);
                Destroy(col.gameObject);
                break;
            case "minigame.car.hole":
                CarCrash();
                break;
            case "minigame.car.oil":
                // Wobbles +12° and then −12°, twice over 0.8 s, then straightens and restores
                // control unless a crash happened meanwhile.
                controlEnabled = false;
                Sequence oilSeq = DOTween.Sequence();
                oilSeq.Append(transform.DORotate(new Vector3(0, 0, 12), .2f));
                oilSeq.Append(transform.DORotate(new Vector3(0, 0, -12), .2f));
                oilSeq.SetLoops(2).OnComplete(()=>{
                    if (crashed) return;
                    transform.DORotate(new Vector3(0, 0, 0), .2f);
                    controlEnabled = true;
                });
                
                SoundManager.I.PlaySound(AudioController.I.sfxMinigameCarSkid, 0.8f, 1f, false, 0);
                break;
        }
    }

    /// <summary>
    /// Resets position, rotation, control and sprite; the collider stays off for 5 fade blinks of
    /// 0.4 s (2 s) so the car can't be hit again at once.
    /// </summary>
    public void PlayerContinue()
    {
        Debug.Log("Player Continue => initialPosition: " + initialPosition);
        transform.position = initialPosition;
        transform.rotation = Quaternion.identity;
        controlEnabled = true;
        crashed = false;

        Collider2D coll2d = GetComponent<Collider2D>();
        coll2d.enabled = false;

        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();


        Sequence sequence = DOTween.Sequence();
        sequence.Append(spriteRenderer.DOFade(.2f, .2f).SetEase(Ease.Linear));
        sequence.Append(spriteRenderer.DOFade(1f, .2f).SetEase(Ease.Linear));
        sequence.SetLoops(5).OnComplete(() =>
        {
            coll2d.enabled = true;
        });

        EnableSmoke(true);
        GetComponent<SpriteRenderer>().sprite = spriteDefault;
    }

    private void CarCrash()
    {
        if (crashed || carMiniGameManager.GetCurrentMiniGameState() != MiniGameState.Playing)
        {
            return;
        }
        crashed = true;
        controlEnabled = false;
        transform.DORotate(new Vector3(0, 0, 5), .3f);

        GetComponent<SpriteRenderer>().sprite = spriteCrashed;

        Camera.main.transform.DOPunchPosition(new Vector3(20, 20, 0), 0.3f, 10, 1);

        // Requires a scene object named Destroyer.
        GameObject limit = GameObject.Find("Destroyer");
        float playerDistance = transform.position.y - limit.transform.position.y;

        // Slides to Destroyer's y in the time the road takes to cover that distance, so the wreck
        // moves with the road: 5 units at 1 unit per 0.16 s takes 0.8 s. The failure is reported
        // only on arrival.
        transform.DOMoveY(limit.transform.position.y, carBoardGameController.GetRelativeRoadDuration(playerDistance))
            .SetEase(Ease.Linear)
            .OnComplete(delegate
            {
                carMiniGameManager.EndMiniGame(GAMEOVER_REASON.FAIL);
            }
        );
        carBoardGameController.StopCarEngineSequence();
        SoundManager.I.PlaySound(AudioController.I.sfxMinigameCarCrash, 0.8f, 1f, false, 0);
    }

    public void EnableSmoke(bool enable)
    {
        if (enable)
        {
            smokeLeft.Play();
            smokeRight.Play();
        }
        else
        {
            smokeLeft.Stop();
            smokeRight.Stop();
        }
    }

}
