/*
 * Turns mouse and touch input into aiming and firing of the loaded bubble, and keeps a queue of
 * current and next bubbles. Update skips paused and tutorial states and presses over UI, calls
 * UpdateShootDirection while aiming and Shoot on release. Shoot hands the bubble to 2D physics and
 * clears canShoot. NextPlayerBubble moves the next bubble into the shooter, deals a new next one
 * and periodically asks the board for a row. canShoot returns when the swap animation ends in the
 * Playing state.
 */
using UnityEngine;
using DG.Tweening;
using EazyTools.SoundManager;

public class BubblesPlayerController : MonoBehaviour
{
    public Transform currentBubbleSpawnPosition;
    public Transform nextBubblePosition;

    private GameObject currentBubble;
    private GameObject nextBubble;
    private Vector3 shootDirection;
    public bool canShoot = false;
    /// <summary>
    /// Kept across frames, so a press that began over UI suppresses the shot on release.
    /// </summary>
    private bool uiIsTouched = false;
    /// <summary>
    /// Drives both the colour increase in Shoot and the row cadence in NextPlayerBubble.
    /// </summary>
    public int shootsCount = 0;
    private BubblesMiniGameManager bubblesMiniGameManager;
    private BubblesBoardGameController bubblesBoardGameController;
    private GuideLine guideLine;

    void Start() {
        bubblesBoardGameController = FindObjectOfType<BubblesBoardGameController>();
        bubblesMiniGameManager = FindObjectOfType<BubblesMiniGameManager>();
        guideLine = GetComponentInChildren<GuideLine>();
        guideLine.gameObject.SetActive(false);
        NextPlayerBubble();
        canShoot = true;
    }

    public void Tutorial(){
        // Acts only in the Tutorial state: it starts the game and removes the object named
        // TutorialPad.
        if(bubblesMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Tutorial){
            bubblesMiniGameManager.InitMiniGame();
            Destroy(GameObject.Find("TutorialPad"));
        }
    }

    private void Update()
    {
        if (bubblesMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Paused)
        {
            return;
        }

        if (bubblesMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Tutorial)
        {
            return;
        }


        // A press over UI ends the frame here, with no aiming or firing. The pointer id is the
        // first touch's fingerId, or -1, which the event system uses for the mouse.
        if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            uiIsTouched = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1);

            if (uiIsTouched)
            {
                Debug.Log("Clicked on the UI");
                return;
            }
        }
        
        // there is no touch but we are willing to use mouse
        if(canShoot && Input.GetKey(KeyCode.Mouse0))
        {
            // Rechecked every held frame, so dragging onto UI before releasing cancels the mouse
            // shot.
            uiIsTouched = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
            if (uiIsTouched)
            {
                Debug.Log("Clicked on the UI");
            }

            UpdateShootDirection(Input.mousePosition);         
        }

        // Fires along the last accepted direction. The mouse path never clears shootDirection, so
        // a release after aiming only below the threshold reuses the previous one.
        if(canShoot && !uiIsTouched && Input.GetKeyUp(KeyCode.Mouse0))
        {          
            // Shoot on the previous calculated direction
            Shoot();
        }

        Touch[] touches = Input.touches;
        foreach (var touch in touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                uiIsTouched = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId);

                if (uiIsTouched)
                {
                    Debug.Log("Clicked on the UI");
                }

                guideLine.gameObject.SetActive(true);
                UpdateShootDirection(touch.position);
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                UpdateShootDirection(touch.position);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                // The zero check skips touches that never gave an accepted direction, and the
                // reset makes the next touch aim anew.
                if(canShoot && !uiIsTouched && shootDirection != Vector3.zero)
                {
                    // Shoot on the previous calculated direction
                    Shoot();
                    shootDirection = Vector3.zero;
                }

                guideLine.gameObject.SetActive(false);
            }
        }
    }

    private void UpdateShootDirection(Vector3 target)
    {
        Vector3 touchPos = Camera.main.ScreenToWorldPoint(target);
        Vector3 shootingDirection = (touchPos - currentBubbleSpawnPosition.position).normalized;

        // Directions with y at or below 0.3 (about 17.5 degrees above horizontal for a flat unit
        // vector) are ignored, so the previous aim and guide line stay.
        if(shootingDirection.y > 0.3f)
        {
            shootDirection = shootingDirection;
            touchPos.z = 0;
            guideLine.direction = shootDirection;
        } 
    }
    
    private void Shoot()
    {
        // In any state other than Playing, the first shot starts the game.
        if(bubblesMiniGameManager.GetCurrentMiniGameState() != MiniGameState.Playing)
        {
            bubblesMiniGameManager.InitMiniGame();
        }

        // Enabling the collider and making the body dynamic gives the bubble to physics; AddForce
        // uses the default ForceMode2D.Force.
        currentBubble.GetComponent<Collider2D>().enabled = true;
        currentBubble.GetComponent<Rigidbody2D>().isKinematic = false;
        currentBubble.GetComponent<Rigidbody2D>().AddForce(shootDirection * 6000);
        canShoot = false;
        shootsCount++;
        // Adds one colour every sixth shot, capped at six: 3 colours become 4 at shot 6 and 5 at
        // shot 12.
        if(shootsCount % 6 == 0 && bubblesBoardGameController.colorsAmount < 6)
        {
            bubblesBoardGameController.colorsAmount++;
        }

        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxMinigameBubblePop, 1f, 1f, false, 0d);
    }

    private void SetCurrentBubble(GameObject bubble)
    {
        currentBubble = bubble;

        currentBubble.transform.SetParent(currentBubbleSpawnPosition);
        currentBubble.transform.localPosition = Vector3.zero;

        currentBubble.transform.localScale = Vector3.zero;
        currentBubble.transform.DOScale(1, 0.5f);
    }

    private void SetNextBubble(GameObject bubble)
    {
        nextBubble = bubble;

        nextBubble.transform.SetParent(nextBubblePosition);
        nextBubble.transform.localPosition = Vector3.zero;

        nextBubble.transform.localScale = Vector3.zero;
        // The preview is half size, and its collider stays off until Shoot enables it.
        nextBubble.transform.DOScale(0.5f, 0.5f);
        nextBubble.GetComponent<Collider2D>().enabled = false;
    }

    private void SwapBubblesCurrentAndNext()
    {
        float animationDuration = 0.4f;

        // SetParent keeps the world position, so the bubble slides from the preview slot to the
        // shooter while growing.
        currentBubble = nextBubble;

        currentBubble.transform.SetParent(currentBubbleSpawnPosition);
        currentBubble.transform.DOScale(1, animationDuration);
        currentBubble.transform.DOLocalMove(Vector3.zero, animationDuration).OnComplete(() => {
            if (bubblesMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing)
            {
                canShoot = true;
            }
        });
    }

    public void NextPlayerBubble()
    {
        // On the first call, or once PlayerEnd's destroyed objects compare equal to null, a fresh
        // current bubble is created instead of swapping.
        if (nextBubble != null)
        {
            SwapBubblesCurrentAndNext();
        }
        else
        {
            SetCurrentBubble(bubblesBoardGameController.GetRandomBubble());
            currentBubble.GetComponent<BubbleCell>().SetStar(false);
        }

        SetNextBubble(FindObjectOfType<BubblesBoardGameController>().GetRandomBubble());
        nextBubble.GetComponent<BubbleCell>().SetStar(false);

        // howManyShoots is min(colorsAmount - 1, 3), so 3 colours add a row every 2nd shot and 4
        // or more every 3rd. colorsAmount must be at least 2, or the modulo divides by zero.
        // shootsCount is 0 on the first call, so dealing the first bubbles also adds a row.
        int howManyShoots;
        if(bubblesBoardGameController.colorsAmount - 1 < 3)
        {
            howManyShoots = bubblesBoardGameController.colorsAmount - 1;
        }
        else
        {
            howManyShoots = 3;
        }

        if(shootsCount % howManyShoots == 0)
        {
            bubblesBoardGameController.AddBubblesRow();
        }
    }

    public void PlayerEnd()
    {
        // Shooting stays off until PlayerContinue deals new bubbles.
        Destroy(currentBubble);
        Destroy(nextBubble);
        canShoot = false;
    }

    public void PlayerContinue()
    {
        NextPlayerBubble();
        canShoot = true;
    }
}
