using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;

public class PlayerCharacterController : MonoBehaviour
{
    public float runSpeed = 6.0f;
    public float jumpHeight = 3.0f;

    [HideInInspector]
    public Audio jetpackSound;

    private RunMiniGameManager runMiniGameManager;
    private RunBoardGameController runBoardGameController;
    private float groundY;
    private bool running = false;
    private Tween jump;

    void Start()
    {
        runMiniGameManager = FindObjectOfType<RunMiniGameManager>();
        runBoardGameController = FindObjectOfType<RunBoardGameController>();
        groundY = transform.position.y;
    }

    void Update()
    {
        bool tap = Input.GetKeyDown(KeyCode.Space) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
        if (runMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Tutorial && tap)
        {
            runMiniGameManager.InitMiniGame();
            return;
        }
        if (runMiniGameManager.GetCurrentMiniGameState() != MiniGameState.Playing || !running)
        {
            return;
        }
        transform.position += Vector3.right * runSpeed * Time.deltaTime;
        if (tap)
        {
            Jump(jumpHeight, 0.35f);
        }
    }

    void Jump(float height, float duration)
    {
        if (jump.IsActive())
        {
            return;
        }
        jump = DOTween.Sequence()
            .Append(transform.DOMoveY(groundY + height, duration).SetEase(Ease.OutQuad))
            .Append(transform.DOMoveY(groundY, duration).SetEase(Ease.InOutQuad));
    }

    public void InitPlayerCharacter()
    {
        running = true;
    }

    public void MovePlayerCharacterToRespawnPoint()
    {
        jump.Kill();
        transform.position = new Vector3(runBoardGameController.GetClosetsPlatform(), groundY, transform.position.z);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("minigame.run.coin") && other.transform.localScale != Vector3.zero)
        {
            other.transform.localScale = Vector3.zero;
            runMiniGameManager.minigameStatus.AddToCurrentScore(runMiniGameManager.pointValue);
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameStarCollect, 0.8f, 1.2f);
        }
        else if (other.CompareTag("minigame.run.rocket"))
        {
            other.gameObject.SetActive(false);
            jump.Kill();
            Jump(jumpHeight * 2, 1.5f);
        }
    }
}
