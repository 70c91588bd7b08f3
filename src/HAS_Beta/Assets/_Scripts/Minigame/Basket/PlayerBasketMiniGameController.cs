/*
 * Runs the player's slingshot in the basket minigame. SpawnBallAndCreateReferences creates the
 * ball and ties it to the midpoint with a spring joint, and RaysSetup then builds rays from that
 * midpoint. After that, Update turns presses into drag, release and launch steps: Dragging moves
 * the ball, releasing turns the spring back on, and the spring is destroyed once it starts slowing
 * the ball. LineRendererUpdate keeps the ropes and rubber on the ball until the spring is gone,
 * then snaps them back to the spawn point. canGrabBall allows one release per spawn.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using EazyTools.SoundManager;
using UnityEngine.SceneManagement;

public class PlayerBasketMiniGameController : MonoBehaviour {


    [HideInInspector] public Rigidbody2D _rigidbody;
    #region Acces Components

    private BasketMiniGameManager _basketMiniGameManager;
    private BasketBoardGameController _basketBoardGameController;

    #endregion
    #region Basket Ball

    public GameObject basketBallPrefab;
    public Transform spawnPointBasketBall;
    private GameObject basketBall;
    public float power = 10f;

    #endregion
    #region Constraint

    /// <summary>
    /// Largest distance the ball may be dragged from the midpoint. Its square is cached so it can
    /// be compared against sqrMagnitude without a square root.
    /// </summary>
    public float maxStrtch = 3f;
    private float maxStretchSqr;

    public LineRenderer leftRope;
    public LineRenderer rightRope;

    public GameObject rubber;

    private Transform midPoint;
    #endregion
    #region Rigidbody
    private SpringJoint2D _spring;
    private CircleCollider2D _collider2D;
    #endregion

    private bool clickedOn;
    public bool falling;

    /// <summary>
    /// The ball's velocity from the last frame in which it was not being dragged. It is used to
    /// tell when the spring starts to brake the ball.
    /// </summary>
    private Vector2 prevVelocity;

    #region Raycasts

    private Ray rayToMouse;
    private Ray ballToMidpoint;

    #endregion
    private float circleRadius;
    private Vector2 shootDirection;

    /// <summary>
    /// Set true by each spawn and cleared on release, so only one shot is possible per spawned
    /// ball.
    /// </summary>
    [HideInInspector] public bool canGrabBall;

    private void Awake() {

        _basketMiniGameManager = FindObjectOfType<BasketMiniGameManager>().GetComponent<BasketMiniGameManager>();
        _basketBoardGameController = FindObjectOfType<BasketBoardGameController>().GetComponent<BasketBoardGameController>();
    }

    /// <summary>
    /// Must run before Update and before RaysSetup, because both read _rigidbody and midPoint.
    /// </summary>
    public void SpawnBallAndCreateReferences() {
        basketBall = Instantiate(basketBallPrefab, spawnPointBasketBall.position, Quaternion.identity);
        rubber.transform.position = new Vector3(spawnPointBasketBall.transform.position.x, spawnPointBasketBall.transform.position.y + 30, spawnPointBasketBall.transform.position.z);

        midPoint = GameObject.FindGameObjectWithTag("minigame.basket.midpoint").transform;
        _rigidbody = basketBall.GetComponent<Rigidbody2D>();
        _spring = basketBall.GetComponent<SpringJoint2D>();
        _spring.connectedBody = midPoint.gameObject.GetComponent<Rigidbody2D>();
        _collider2D = basketBall.GetComponent<CircleCollider2D>();
        canGrabBall = true;
        _basketBoardGameController.DisableBasketColliders();

        maxStretchSqr = maxStrtch * maxStrtch;
        #region Circle Collider variables

        circleRadius = _collider2D.radius;

        #endregion
    }

    /// <summary>
    /// Only acts in the Tutorial state. It starts the game and marks the ball as grabbed and
    /// clicked, so dragging begins at once without a fresh press.
    /// </summary>
    public void Tutorial() {
        if (_basketMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Tutorial) {
            _basketMiniGameManager.InitMiniGame();
           
            ballGrabbed = true;
            clickedOn = true;
            Destroy(GameObject.Find("TutorialPad"));
        }
    }
    bool ballGrabbed = false;
    /// <summary>
    /// Update reads _rigidbody on its first line, so SpawnBallAndCreateReferences must already have
    /// run.
    /// </summary>
    private void Update() {
        HandleBallFalling();
        Debug.Log(_basketMiniGameManager.GetCurrentMiniGameState());

        if (_basketMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Paused) {
            ballGrabbed = false;
            return; }

        // && binds tighter than ||, so this means a held mouse button OR a touch that has just
        // begun.
        if (Input.GetMouseButton(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {
            if (_basketMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing) {
                ballGrabbed = true;
            }
        }


        // A mouse that is held on every frame takes this branch, so with the mouse the else-if
        // release branch below fires only on a frame where the button is no longer held.
        if (Input.GetMouseButton(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved) {
            if (_basketMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing) {
                if (canGrabBall && ballGrabbed) {
                    _spring.enabled = false;
                    clickedOn = true;
                }
            }
        } else if (Input.GetMouseButtonUp(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) {

            if (_basketMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing &&  canGrabBall && ballGrabbed) {
                SoundManager.I.PlaySound(AudioController.I.sfxMinigameBasketReleaseRope, .8f);
                _spring.enabled = true;
                _rigidbody.isKinematic = false;
                clickedOn = false;

                canGrabBall = false;
                ballGrabbed = false;
            }
        }

        if (clickedOn == true && _basketMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing) {
            Dragging();
        }

        // After release the ball is non-kinematic and the spring pulls it toward the midpoint.
        // Once its speed drops below the previous frame's speed, it has passed the midpoint. The
        // spring is then removed and the earlier velocity restored, so the ball flies off at full
        // speed.
        if (_spring != null) {
            if (!_rigidbody.isKinematic && prevVelocity.sqrMagnitude > _rigidbody.velocity.sqrMagnitude) {
                Destroy(_spring);
                _rigidbody.velocity = prevVelocity;
            }

            if (!clickedOn) prevVelocity = _rigidbody.velocity;

            LineRendererUpdate();
        } else {
            leftRope.SetPosition(1, spawnPointBasketBall.position);
            rightRope.SetPosition(1, spawnPointBasketBall.position);

            Vector3 rubberPositionWhenNull = spawnPointBasketBall.transform.position;
            rubberPositionWhenNull.z = -0.2f;

            rubber.transform.position = rubberPositionWhenNull;
        }
    }

    public void LineRendererSetup() {
        leftRope.enabled = true;
        rightRope.enabled = true;

        Vector3 leftLineRender = leftRope.transform.position;
        Vector3 rightLineRender = rightRope.transform.position;

        leftLineRender.z = 0.4f;
        rightLineRender.z = 0.4f;

        leftRope.SetPosition(0, leftLineRender);
        rightRope.SetPosition(0, rightLineRender);

        rubber.GetComponent<SpriteRenderer>().sortingOrder = 6;
    }

    private void LineRendererUpdate() {
       
        // ballToMidpoint starts at the midpoint captured in RaysSetup. Setting its direction to
        // the ball's offset and taking GetPoint at distance plus radius puts the point on the far
        // edge of the ball. The rope ends are then shifted 20 up and ±30 sideways.
        Vector2 mid2DPozition = basketBall.transform.position - midPoint.position;

        ballToMidpoint.direction = mid2DPozition;
        Vector3 distToMidPointWithCircleRadius = ballToMidpoint.GetPoint(mid2DPozition.magnitude + circleRadius);
        distToMidPointWithCircleRadius.y += 20;

        // The z values of the two ropes swap with the side of x = 0 the ball is on, which changes
        // which rope is drawn in front.
        if (basketBall.transform.position.x >= 0) {
            Vector3 leftC = distToMidPointWithCircleRadius;
            Vector3 rightC = distToMidPointWithCircleRadius;
            leftC.x += 30;
            leftC.z = 0.2f;

            rightC.x -= 30;
            rightC.z = -0.1f;


            leftRope.SetPosition(1, leftC);
            rightRope.SetPosition(1, rightC);
        } else {
            Vector3 leftC = distToMidPointWithCircleRadius;
            Vector3 rightC = distToMidPointWithCircleRadius;
            leftC.x += 30;
            leftC.z = -0.1f;

            rightC.x -= 30;
            rightC.z = 0.2f;

            leftRope.SetPosition(1, leftC);
            rightRope.SetPosition(1, rightC);
        }

        Vector3 rubberPosition = distToMidPointWithCircleRadius;
        rubberPosition.z = -0.2f;
        rubber.transform.position = rubberPosition;
    }

    private void Dragging() {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The ball only follows a pointer that is at least 50 units below the spawn point;
        // otherwise it stays where it was last placed.
        if (mousePosition.y <= spawnPointBasketBall.transform.position.y - 50) {
            Vector2 mouseSubtractMidpointPosition = mousePosition - midPoint.position;
          
            // Example: with maxStrtch 3 and the pointer 5 units from the midpoint, 25 > 9, so the
            // ball is placed 3 units along the same direction.
            if(mouseSubtractMidpointPosition.sqrMagnitude > maxStretchSqr){
                rayToMouse.direction = mouseSubtractMidpointPosition;
                mousePosition = rayToMouse.GetPoint(maxStrtch);
            }
            mousePosition.z = 0;
            basketBall.transform.position = mousePosition;
        }
        
    }


    private void HandleBallFalling() {
        if (_rigidbody.velocity.y < 0) falling = true; else falling = false;
    }

    /// <summary>
    /// Needs midPoint, so call it after SpawnBallAndCreateReferences. Both rays keep that origin
    /// even if the midpoint moves later.
    /// </summary>
    public void RaysSetup() {
        rayToMouse = new Ray(midPoint.position, Vector3.zero);
        ballToMidpoint = new Ray(midPoint.position, Vector3.zero);

    }

}
