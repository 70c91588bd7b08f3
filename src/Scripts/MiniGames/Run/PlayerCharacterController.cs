/*
 * Moves the runner of the run minigame. While playing, each frame moves it right at runSpeed,
 * jumps on a press when it is grounded, and applies gravity in Fall, landing on platform tops
 * found by GetGroundUnder. During the tutorial, the first press starts the minigame instead.
 * InitPlayerCharacter must be called before running begins; dropping below the board's bottom
 * limit stops the runner and ends the game as a failure. Trigger contacts collect coins for score
 * and rockets for a doubled jump.
 */
using System.Linq;
using EazyTools.SoundManager;
using UnityEngine;

public class PlayerCharacterController : MonoBehaviour
{
    public float runSpeed = 6.0f;
    public float jumpHeight = 4.0f;
    public float gravity = 30.0f;

    [HideInInspector]
    public Audio jetpackSound;

    private RunMiniGameManager runMiniGameManager;
    private RunBoardGameController runBoardGameController;
    private GameObject initialPlatform;
    private float verticalSpeed = 0.0f;
    private bool grounded = true;
    /// <summary>
    /// running is false until InitPlayerCharacter is called, and becomes false again after a fall
    /// off the board.
    /// </summary>
    private bool running = false;

    void Start()
    {
        runMiniGameManager = FindObjectOfType<RunMiniGameManager>();
        runBoardGameController = FindObjectOfType<RunBoardGameController>();
        initialPlatform = GameObject.Find("Initial Platform");
    }

    void Update()
    {
        // A press is a space key-down or the first touch beginning this frame.
        bool tap = Input.GetKeyDown(KeyCode.Space) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
        if (runMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Tutorial && tap)
        {
            runMiniGameManager.InitMiniGame();
            // Returning here keeps the starting press from also counting as a jump.
            return;
        }
        if (runMiniGameManager.GetCurrentMiniGameState() != MiniGameState.Playing || !running)
        {
            return;
        }
        // For example, 6 units/s at 30 fps moves the runner 0.2 units per frame.
        transform.position += Vector3.right * runSpeed * Time.deltaTime;
        if (tap && grounded)
        {
            Jump(jumpHeight);
        }
        Fall();
    }

    // Moves the runner by its vertical speed: it lands on the platform under it, or falls below the board and the run ends.
    void Fall()
    {
        // The ground is measured from the position before the move, so a platform top above the
        // runner is ignored.
        float ground = GetGroundUnder(transform.position);
        verticalSpeed -= gravity * Time.deltaTime;
        float y = transform.position.y + verticalSpeed * Time.deltaTime;
        // For example, with gravity 30 at 30 fps the speed drops by 1 per frame. A runner resting
        // on the ground gets a speed of -1 and a y about 0.033 lower, so grounded becomes true and
        // y snaps back.
        grounded = y <= ground;
        if (grounded)
        {
            y = ground;
            verticalSpeed = 0.0f;
        }
        transform.position = new Vector3(transform.position.x, y, transform.position.z);

        // With no platform under the runner, the ground is negative infinity, so nothing stops the
        // fall until this check.
        if (y < runBoardGameController.bottomLimitPoint.transform.position.y)
        {
            running = false;
            runMiniGameManager.EndMiniGame(GAMEOVER_REASON.FAIL);
        }
    }

    // The top of the highest platform under that point that is not above it. The board lays each platform
    // its width either side of its centre, with the bushes on its top.
    float GetGroundUnder(Vector3 position)
    {
        // Negative infinity is returned when no platform qualifies.
        float ground = float.NegativeInfinity;
        foreach (GameObject platform in runBoardGameController.platformsOnGame.Concat(new[] { initialPlatform }))
        {
            // For example, a platform centred at (10, 2) with height 0.5 and width 3 covers x from
            // 7 to 13 and has its top at 2.5. A runner at (11, 2.6) stands on it, while one at
            // (11, 2.4) is below that top and ignores it.
            float top = platform.transform.position.y + runBoardGameController.GetHeightByPlatform(platform);
            if (Mathf.Abs(position.x - platform.transform.position.x) <= runBoardGameController.GetWidthByPlatform(platform) && top <= position.y && top > ground)
            {
                ground = top;
            }
        }
        return ground;
    }

    void Jump(float height)
    {
        // The start speed comes from v² = 2gh; for example, gravity 30 and height 4 give about
        // 15.5 units/s, and the doubled height gives about 21.9.
        verticalSpeed = Mathf.Sqrt(2.0f * gravity * height);
        grounded = false;
    }

    public void InitPlayerCharacter()
    {
        running = true;
    }

    public void MovePlayerCharacterToRespawnPoint()
    {
        float x = runBoardGameController.GetClosetsPlatform();
        verticalSpeed = 0.0f;
        grounded = true;
        // Searching down from positive infinity picks the highest platform top at the respawn x.
        transform.position = new Vector3(x, GetGroundUnder(new Vector3(x, float.PositiveInfinity, 0)), transform.position.z);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // A coin shrunk to zero has already been taken, so each coin scores once.
        if (other.CompareTag("minigame.run.coin") && other.transform.localScale != Vector3.zero)
        {
            other.transform.localScale = Vector3.zero;
            runMiniGameManager.minigameStatus.AddToCurrentScore(runMiniGameManager.pointValue);
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameStarCollect, 0.8f, 1.2f);
        }
        else if (other.CompareTag("minigame.run.rocket"))
        {
            other.gameObject.SetActive(false);
            // The rocket gives a doubled jump even in mid-air.
            Jump(jumpHeight * 2);
        }
    }
}
