/*
 * Runs the basket-shooting board. It has PlayerBasketMiniGameController spawn the ball, turns the
 * basket colliders on once the ball falls, and respawns the ball after it is flagged destroyed.
 * GetBasket adds points to the manager's shared status, giving 1x, 2x and then 3x the point value
 * for successive baskets until resetBasketsScore clears the streak. Each UpdateScore caches the
 * score, which decides how many baskets slide and how fast. On a repeating timer it floats timer
 * icons across the board, and its DOTween effects destroy their instances when they finish.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using Spine.Unity;
using System.Collections;

using UnityEngine;

public class BasketBoardGameController : MonoBehaviour
{
    public GameObject slingshot;
    public GameObject redBasket, greenBasket, yellowBasket;
    public Collider2D[] rBColliders;
    public Collider2D[] gBColliders;
    public Collider2D[] yBColliders;
    public BoxCollider2D rightLimit, leftLimit;
    /// <summary>
    /// Set by Enable/DisableBasketColliders, so HandleColliders enables the colliders once per fall
    /// rather than every frame.
    /// </summary>
    public bool enabledColliders;

    public GameObject TimerIcon;
    public float minTimeSpawn;
    public float maxTimeSpawn;

    private PlayerBasketMiniGameController _playerBasketMiniGameController;
    private BasketMiniGameManager _basketMiniGameManager;

    private int _currentScore;
    /// <summary>
    /// Points above 10 already added to the basket velocities; UpdateScore subtracts this so each
    /// point past 10 is added only once.
    /// </summary>
    private int _extraCurrentScore;
    private float xPositionLLimit;
    private float xPositionRLimit;
    /// <summary>
    /// Each basket's direction, where true means moving right; the Move methods flip it near the
    /// limits.
    /// </summary>
    private bool redRight;
    private bool yellowRight;
    private bool greenRight;
    /// <summary>
    /// Streak flags for GetBasket: each call sets the next one, so successive baskets score 1x, 2x
    /// and 3x the point value.
    /// </summary>
    private bool first;
    private bool second;
    private bool third;

    public float redBasketVelocity = 10f;
    public float yellowBasketVelocity = 10f;
    public float greenBasketVelocity = 10f;

    public SkeletonAnimation skAnimRed1, skAnimRed2;
    public SkeletonAnimation skAnimGreen1, skAnimGreen2;
    public SkeletonAnimation skAnimYellow1, skAnimYellow2;

    Vector2 initialSlingshotPosition;

    /// <summary>
    /// Set by a scoring shot and consumed by CheckBallDestroyed, so the slingshot moves only after
    /// a basket.
    /// </summary>
    bool basket;

    /// <summary>
    /// When true, the next CheckBallDestroyed respawns the ball and clears it; this class only ever
    /// clears it.
    /// </summary>
    [HideInInspector]
    public bool ballDestroyed;

    public GameObject starScore;

    private void Awake()
    {
        // Looked up in Awake so the references exist before Start, which uses the player
        // controller at once to spawn the first ball.
        _playerBasketMiniGameController = FindObjectOfType<PlayerBasketMiniGameController>().GetComponent<PlayerBasketMiniGameController>();
        _basketMiniGameManager = FindObjectOfType<BasketMiniGameManager>().GetComponent<BasketMiniGameManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // CheckBallDestroyed repeats this exact order on every respawn: ball first, then the line
        // renderer, then the rays.
        _playerBasketMiniGameController.SpawnBallAndCreateReferences();
        _playerBasketMiniGameController.LineRendererSetup();
        _playerBasketMiniGameController.RaysSetup();

        // Colliders start off and are enabled only once the ball is falling.
        DisableBasketColliders();

        // Cached once, so the Move methods ignore any later movement of the limit objects.
        xPositionLLimit = leftLimit.transform.position.x;
        xPositionRLimit = rightLimit.transform.position.x;

        redRight = RandomBoolean();
        yellowRight = RandomBoolean();
        greenRight = RandomBoolean();

        // Captured before any move, so ChangeSlingshotPosition always offsets from this start
        // point and the offsets never build up.
        initialSlingshotPosition = slingshot.transform.position;

        // Each basket starts at a random x between -145 and 145 and keeps its y and z.
        redBasket.transform.position = new Vector3(Random.Range(-145f, 145f), redBasket.transform.position.y, redBasket.transform.position.z);
        greenBasket.transform.position = new Vector3(Random.Range(-145f, 145f), greenBasket.transform.position.y, greenBasket.transform.position.z);
        yellowBasket.transform.position = new Vector3(Random.Range(-145f, 145f), yellowBasket.transform.position.y, yellowBasket.transform.position.z);


        // The delay and the repeat interval are each drawn once here, so icons then appear at one
        // fixed interval for the rest of the game.
        InvokeRepeating("HandleTimerSpawn", Random.Range(minTimeSpawn, maxTimeSpawn), Random.Range(minTimeSpawn, maxTimeSpawn));
    }

    // Update is called once per frame
    void Update()
    {
        // Colliders are switched before the respawn check clears falling, so a ball that has just
        // begun falling gets its colliders the same frame.
        HandleColliders();
        HandleBasketMovements();
        CheckBallDestroyed();
        HandleSortingLayers();
    }

    public void EnableBasketColliders()
    {
        for (int i = 0; i < rBColliders.Length; i++)
        {
            rBColliders[i].enabled = true;
        }
        for (int i = 0; i < gBColliders.Length; i++)
        {
            gBColliders[i].enabled = true;
        }
        for (int i = 0; i < yBColliders.Length; i++)
        {
            yBColliders[i].enabled = true;
        }

        enabledColliders = true;
    }

    public void DisableBasketColliders()
    {
        for (int i = 0; i < rBColliders.Length; i++)
        {
            rBColliders[i].enabled = false;
        }
        for (int i = 0; i < gBColliders.Length; i++)
        {
            gBColliders[i].enabled = false;
        }
        for (int i = 0; i < yBColliders.Length; i++)
        {
            yBColliders[i].enabled = false;
        }

        enabledColliders = false;
    }

    private void HandleColliders()
    {
        if (_playerBasketMiniGameController.falling == true && enabledColliders == false)
        {
            EnableBasketColliders();
        }
    }

    /// <summary>
    /// Caches the score that HandleBasketMovements reads and adds each point past 10 to all three
    /// velocities. Example from a score of 8: reaching 12 adds 12-10-0 = 2 and stores 2, and
    /// reaching 15 next adds 15-10-2 = 3 and stores 5, so each velocity ends 5 above its start.
    /// </summary>
    public void UpdateScore()
    {
        _currentScore = _basketMiniGameManager.minigameStatus.GetCurrentScore();
        if (_currentScore > 10)
        {
            redBasketVelocity = redBasketVelocity + _currentScore - 10 - _extraCurrentScore;
            yellowBasketVelocity = yellowBasketVelocity + _currentScore - 10 - _extraCurrentScore;
            greenBasketVelocity = greenBasketVelocity + _currentScore - 10 - _extraCurrentScore;
            _extraCurrentScore = _currentScore - 10;
        }
    }

    private bool RandomBoolean()
    {

        // Random.value lies in [0, 1], so true and false come out about equally often.
        if (Random.value > 0.5)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    IEnumerator WaitForSound()
    {
        yield return new WaitForSeconds(0.3f);
    }
    
    /// <summary>
    /// Scores a basket at position and plays star effects. The first call in a streak adds
    /// pointValue with one star, the second adds twice that with two stars, and the third adds
    /// three times with three stars, each star starting 0.3 s after the previous one on the same
    /// path. Once all three flags are set, later calls add no score until resetBasketsScore, but
    /// the tag's pointDown animation still plays and basket is still set.
    /// </summary>
    public void GetBasket(Vector3 position, string tag)
    {

        if (!first && !second && !third)
        {
            first = true;
            _basketMiniGameManager.minigameStatus.AddToCurrentScore(_basketMiniGameManager.pointValue);
            UpdateScore();              

            GameObject starInstance = Instantiate(starScore, position, starScore.transform.rotation);

            Vector3[] newPath = GenerateRandomPath(position);

            Sequence sequence = DOTween.Sequence();

            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketGetBasket, .8f);

            // The star follows the path for 0.9 s and fades over its last 0.3 s, and the
            // sequence's completion destroys it.
            sequence.Append(starInstance.transform.DOLocalPath(newPath, .9f, PathType.CatmullRom, PathMode.Full3D, 10)).SetEase(Ease.InOutSine).Insert(0.6f, starInstance.GetComponent<SpriteRenderer>().DOFade(0, 0.3f)).OnComplete(() =>
            {
                Destroy(starInstance);
            });

        }
        else if (first && !second && !third)
        {
            second = true;
            _basketMiniGameManager.minigameStatus.AddToCurrentScore(_basketMiniGameManager.pointValue * 2);
            UpdateScore();

            GameObject starInstance1 = Instantiate(starScore, position, starScore.transform.rotation);
            GameObject starInstance2 = Instantiate(starScore, position, starScore.transform.rotation);

            Vector3[] newPath = GenerateRandomPath(position);

            Sequence sequence = DOTween.Sequence();

            // Star 1 is destroyed when its own fade ends, and star 2 when the whole sequence
            // completes.
            sequence.Append(starInstance1.transform.DOLocalPath(newPath, .9f, PathType.CatmullRom, PathMode.Full3D, 10)).SetEase(Ease.InOutSine).Insert(0.6f, starInstance1.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).OnComplete(() =>
            {
                Destroy(starInstance1);
            }));
            sequence.Insert(0.3f, starInstance2.transform.DOLocalPath(newPath, .9f, PathType.CatmullRom, PathMode.Full3D, 10)).SetEase(Ease.InOutSine).Insert(0.9f, starInstance2.GetComponent<SpriteRenderer>().DOFade(0, 0.3f)).OnComplete(() =>
            {
                Destroy(starInstance2);
            });

            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketGetBasket, .8f);
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketGetBasket, .8f);
        }
        else if (first && second && !third)
        {
            third = true;
            _basketMiniGameManager.minigameStatus.AddToCurrentScore(_basketMiniGameManager.pointValue * 3);
            UpdateScore();

            GameObject starInstance1 = Instantiate(starScore, position, starScore.transform.rotation);
            GameObject starInstance2 = Instantiate(starScore, position, starScore.transform.rotation);
            GameObject starInstance3 = Instantiate(starScore, position, starScore.transform.rotation);

            Vector3[] newPath = GenerateRandomPath(position);

            Sequence sequence = DOTween.Sequence();

            sequence.Append(starInstance1.transform.DOLocalPath(newPath, .9f, PathType.CatmullRom, PathMode.Full3D, 10)).SetEase(Ease.InOutSine).Insert(0.6f, starInstance1.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).OnComplete(() =>
            {
                Destroy(starInstance1);
            }));
            sequence.Insert(0.3f, starInstance2.transform.DOLocalPath(newPath, .9f, PathType.CatmullRom, PathMode.Full3D, 10)).SetEase(Ease.InOutSine).Insert(0.9f, starInstance2.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).OnComplete(() =>
            {
                Destroy(starInstance2);
            }));
            // Star 3 starts at 0.6 s and fades from 1.2 s, so this sequence runs for 1.5 s.
            sequence.Insert(0.6f, starInstance3.transform.DOLocalPath(newPath, .9f, PathType.CatmullRom, PathMode.Full3D, 10)).SetEase(Ease.InOutSine).Insert(1.2f, starInstance3.GetComponent<SpriteRenderer>().DOFade(0, 0.3f)).OnComplete(() =>
            {
                Destroy(starInstance3);
            });

            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketGetBasket, .8f);
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketGetBasket, .8f);
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketGetBasket, .8f);
        }

        // Tags other than these three play no animation.
        switch (tag)
        {
            case "minigame.basket.star.red":
                skAnimRed1.AnimationState.SetAnimation(0, "pointDown", false);
                skAnimRed2.AnimationState.SetAnimation(0, "pointDown", false);
                break;
            case "minigame.basket.star.green":
                skAnimGreen1.AnimationState.SetAnimation(0, "pointDown", false);
                skAnimGreen2.AnimationState.SetAnimation(0, "pointDown", false);
                break;
            case "minigame.basket.star.yellow":
                skAnimYellow1.AnimationState.SetAnimation(0, "pointDown", false);
                skAnimYellow2.AnimationState.SetAnimation(0, "pointDown", false);
                break;
        }

        // Marks the shot as scoring, so CheckBallDestroyed moves the slingshot before the respawn.
        basket = true;
    }

    /// <summary>
    /// Plays FailUp on the basket that matches a collider tag. It then plays the hoop sound, with a
    /// second argument that grows with ball speed: 0.8 up to 300, 0.85 up to 500, 0.9 up to 900 and
    /// 1 beyond. Example: a speed of 400 gives 0.85.
    /// </summary>
    public void CloseGetBasket(string tag)
    {
        Debug.Log("tag");

        switch (tag)
        {
            case "minigame.basket.col.red":
                skAnimRed1.AnimationState.SetAnimation(0, "FailUp", false);
                skAnimRed2.AnimationState.SetAnimation(0, "FailUp", false);
                break;
            case "minigame.basket.col.green":
                skAnimGreen1.AnimationState.SetAnimation(0, "FailUp", false);
                skAnimGreen2.AnimationState.SetAnimation(0, "FailUp", false);
                break;
            case "minigame.basket.col.yellow":
                skAnimYellow1.AnimationState.SetAnimation(0, "FailUp", false);
                skAnimYellow2.AnimationState.SetAnimation(0, "FailUp", false);
                break;
        }


        if (_playerBasketMiniGameController._rigidbody.velocity.magnitude
        <= 300f)
        {

            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketHoop, .8f);
        }
        else if (_playerBasketMiniGameController._rigidbody.velocity.magnitude > 300f
        && _playerBasketMiniGameController._rigidbody.velocity.magnitude <= 500f)
        {
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketHoop, .85f);
        }
        else if (_playerBasketMiniGameController._rigidbody.velocity.magnitude > 500f
        && _playerBasketMiniGameController._rigidbody.velocity.magnitude <= 900f)
        {
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketHoop, .9f);
        }
        else
        {
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketHoop, 1f);
        }
    }
    private void CheckBallDestroyed()
    {
        // Runs once per destroyed ball. It moves the slingshot only if that ball scored, rebuilds
        // the ball as Start did, and clears falling so HandleColliders waits for the next fall.
        if (ballDestroyed)
        {
            if (basket)
            {
                ChangeSlingshotPosition();
                basket = false;
            }

            ballDestroyed = false;
            _playerBasketMiniGameController.SpawnBallAndCreateReferences();
            _playerBasketMiniGameController.LineRendererSetup();
            _playerBasketMiniGameController.RaysSetup();
            _playerBasketMiniGameController.falling = false;
        }
    }

    /// <summary>
    /// Builds a two-point path: a point 100 below the hit, offset by a random point within radius
    /// 100, then a point 300 above that one. Example: a hit at (0,0) with offset (40,-20) gives
    /// (40,-120), then (40,180). The stars have no parent, so these local points match world
    /// positions.
    /// </summary>
    private Vector3[] GenerateRandomPath(Vector2 initPosition)
    {
        initPosition.y = initPosition.y - 100;
        Vector2 outPosition = initPosition + (Random.insideUnitCircle * 100);
        Vector2 middlePosition = outPosition;
        middlePosition.y = middlePosition.y + 300;

        Vector3[] localPath = new Vector3[2]
        {
             outPosition,
             middlePosition
        };

        return localPath;
    }

    /// <summary>
    /// Clears the streak, so the next GetBasket scores 1x again.
    /// </summary>
    public void resetBasketsScore()
    {
        first = false;
        second = false;
        third = false;
    }

    /// <summary>
    /// Moves the basket by its velocity per second in its current direction. It reverses once the x
    /// read before this frame's move is within 140 of the limit it heads toward, so the basket can
    /// pass that point by one frame's step.
    /// </summary>
    private void MoveRedBasket()
    {
        float _xPosition = redBasket.transform.position.x;

        if (redRight == true)
        {
            redBasket.transform.Translate(Vector3.right * redBasketVelocity * Time.deltaTime);

            float checklimitR = Mathf.Abs(xPositionRLimit - _xPosition);
            if (checklimitR <= 140f)
            {
                redRight = false;
            }
        }
        else if (redRight == false)
        {
            redBasket.transform.Translate(Vector2.left * redBasketVelocity * Time.deltaTime);

            float checklimitL = Mathf.Abs(xPositionLLimit - _xPosition);
            if (checklimitL <= 140f)
            {
                redRight = true;
            }
        }
    }

    /// <summary>
    /// Works like MoveRedBasket, with the yellow basket's own direction and velocity.
    /// </summary>
    private void MoveYellowBasket()
    {
        float _xPosition = yellowBasket.transform.position.x;

        if (yellowRight == true)
        {
            yellowBasket.transform.Translate(Vector3.right * yellowBasketVelocity * Time.deltaTime);

            float checklimitR = Mathf.Abs(xPositionRLimit - _xPosition);
            if (checklimitR <= 140f)
            {
                yellowRight = false;
            }
        }
        else if (yellowRight == false)
        {
            yellowBasket.transform.Translate(Vector2.left * yellowBasketVelocity * Time.deltaTime);

            float checklimitL = Mathf.Abs(xPositionLLimit - _xPosition);
            if (checklimitL <= 140f)
            {
                yellowRight = true;
            }
        }
    }

    /// <summary>
    /// Works like MoveRedBasket, with the green basket's own direction and velocity.
    /// </summary>
    private void MoveGreenBasket()
    {
        float _xPosition = greenBasket.transform.position.x;

        if (greenRight == true)
        {
            greenBasket.transform.Translate(Vector3.right * greenBasketVelocity * Time.deltaTime);

            float checklimitR = Mathf.Abs(xPositionRLimit - _xPosition);
            if (checklimitR <= 140f)
            {
                greenRight = false;
            }
        }
        else if (greenRight == false)
        {
            greenBasket.transform.Translate(Vector2.left * greenBasketVelocity * Time.deltaTime);

            float checklimitL = Mathf.Abs(xPositionLLimit - _xPosition);
            if (checklimitL <= 140f)
            {
                greenRight = true;
            }
        }
    }

    /// <summary>
    /// Uses the score cached by UpdateScore: below 3 no basket moves, 3 to 6 moves red, 7 to 10
    /// moves red and yellow, and above 10 moves all three. The ranges do not overlap, so each
    /// basket moves at most once per frame.
    /// </summary>
    private void HandleBasketMovements()
    {
        if (_currentScore >= 3 && _currentScore <= 6)
        {
            MoveRedBasket();
        }
        if (_currentScore > 6 && _currentScore <= 10)
        {
            MoveRedBasket();
            MoveYellowBasket();
        }
        if (_currentScore > 10)
        {
            MoveRedBasket();
            MoveYellowBasket();
            MoveGreenBasket();
        }
    }

    /// <summary>
    /// Spawns the icon at x -245 or 245 and at a random integer y from 0 to 499, since the int
    /// overload of Random.Range excludes its upper bound.
    /// </summary>
    private void HandleTimerSpawn()
    {
        var _xLeftOrRight = Random.value > .5f ? -245 : 245;
        var _visCenter = new Vector2(_xLeftOrRight, Random.Range(0,500));
        GameObject _timerIconInstance = Instantiate(TimerIcon, _visCenter, TimerIcon.transform.rotation);

        MoveTimerIcon(_timerIconInstance);
    }

    /// <summary>
    /// Slides the icon 500 units toward the other side over 5 s while it bobs 50 units in ten 0.5 s
    /// yoyo loops. It fades during the last second and is destroyed at the end. Example: an icon
    /// spawned at x -245 ends at 255. Spawns are never at x 0, so exactly one branch runs.
    /// </summary>
    private void MoveTimerIcon(GameObject _timerIcon)
    {
        if (_timerIcon.transform.position.x < 0)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(_timerIcon.transform.DOMoveX(_timerIcon.transform.position.x + 500, 5f, false)).SetEase(Ease.Linear);
            sequence.Join(_timerIcon.transform.DOMoveY(_timerIcon.transform.position.y + 50, .5f, false).SetLoops(10, LoopType.Yoyo));
            sequence.Insert(4, _timerIcon.GetComponent<SpriteRenderer>().DOFade(0, 1f)).OnComplete(() => {
                Destroy(_timerIcon);
            });
        }

        if (_timerIcon.transform.position.x > 0)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(_timerIcon.transform.DOMoveX(_timerIcon.transform.position.x - 500, 5f, false)).SetEase(Ease.Linear);
            sequence.Join(_timerIcon.transform.DOMoveY(_timerIcon.transform.position.y + 50, .5f, false).SetLoops(10, LoopType.Yoyo));
            sequence.Insert(4, _timerIcon.GetComponent<SpriteRenderer>().DOFade(0, 1f)).OnComplete(() => {
                Destroy(_timerIcon);
            });
        }
    }

    /// <summary>
    /// Puts the slingshot at a random point within 100 units of its start position.
    /// </summary>
    public void ChangeSlingshotPosition()
    {
        var randomPosition = Random.insideUnitCircle;
        randomPosition *= 100;
        slingshot.transform.position = initialSlingshotPosition + randomPosition;
    }

    /// <summary>
    /// Sets sorting order 5 on the first renderer of each basket pair while the ball falls and 3
    /// otherwise, which changes their draw order against other sprites between aiming and falling.
    /// </summary>
    private void HandleSortingLayers()
    {
        if(_playerBasketMiniGameController.falling == true)
        {
            skAnimRed1.gameObject.GetComponent<MeshRenderer>().sortingOrder = 5;
            skAnimGreen1.gameObject.GetComponent<MeshRenderer>().sortingOrder = 5;
            skAnimYellow1.gameObject.GetComponent<MeshRenderer>().sortingOrder = 5;

        }else
        {
            skAnimRed1.gameObject.GetComponent<MeshRenderer>().sortingOrder = 3;
            skAnimGreen1.gameObject.GetComponent<MeshRenderer>().sortingOrder = 3;
            skAnimYellow1.gameObject.GetComponent<MeshRenderer>().sortingOrder = 3;
        }
    }
}
