/*
 * Controls one bubble in the bubble-shooter minigame. When a moving bubble hits a bubble on the
 * board, it freezes, snaps to a hex cell and joins the board's list, and then the board collects
 * its same-color group. Groups of three or more are popped one after another, floating bubbles are
 * then dropped, and the next shot is requested. Trigger zones end the game when a board bubble
 * reaches the limit line, and remove shots that reach the top. Star bubbles add pointValue to the
 * score when they pop or drop.
 */
using System.Collections.Generic;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;

public class BubbleCell : MonoBehaviour
{
    [SerializeField] private TextMesh x;
    [SerializeField] private TextMesh y;
    [SerializeField] private TextMesh z;

    [SerializeField] private GameObject starGO;

    public HexCell hexcell;
    public BUBBLE_COLOR color;
    bool star;
    
    private BubblesMiniGameManager bubblesMiniGameManager;
    private BubblesBoardGameController bubblesBoardGameController;
    private BubblesPlayerController bubblesPlayerController;

    private void Awake() {
        bubblesBoardGameController = FindObjectOfType<BubblesBoardGameController>();
        bubblesPlayerController = FindObjectOfType<BubblesPlayerController>();
        this.bubblesMiniGameManager = FindObjectOfType<BubblesMiniGameManager>();
    }

    /// <summary>
    /// Rewrites the coordinate labels and sets the object name to "X.Y.Z" on every frame while a
    /// cell is assigned.
    /// </summary>
    void Update() {
        if(hexcell != null ) {
            x.text = hexcell.X.ToString();
            y.text = hexcell.Y.ToString();
            z.text = hexcell.Z.ToString();
            gameObject.name = x.text + "." + y.text + "." + z.text;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.CompareTag("minigame.bubbles.bubble")) {
            // A settled bubble is already kinematic, so only the bubble still in motion handles
            // the contact.
            if (GetComponent<Rigidbody2D>().isKinematic) return;
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<Rigidbody2D>().isKinematic = true;
            // Parenting to the hit bubble's parent puts localPosition into board space, which
            // PixelToHex expects.
            transform.SetParent(collision.gameObject.transform.parent);

            HexCell minHexcell = HexCell.PixelToHex(transform.localPosition, bubblesBoardGameController.cellSize);
            if(bubblesBoardGameController.CellIsInBoard(minHexcell)) {
                hexcell = minHexcell;
            } else{
                var hitBubble = collision.gameObject.GetComponent<BubbleCell>();
                var pos = HexCell.HexToPixel(minHexcell, bubblesBoardGameController.cellSize);
                var empty = bubblesBoardGameController.GetAllEmptyNeigbors(hitBubble.hexcell);

                HexCell minCell = null;
                foreach(HexCell cell in empty) {
                    if(minCell != null) {
                        if(Vector2.Distance(HexCell.HexToPixel(cell, bubblesBoardGameController.cellSize), pos) < Vector2.Distance(HexCell.HexToPixel(minCell, bubblesBoardGameController.cellSize), pos)) {
                            minCell = cell;
                        }
                    }else{
                        minCell = cell;
                    }
                }
                
                // With no empty neighbor, the search widens to every cell in logicalHexcellPanel.
                if(minCell == null ) {
                    foreach(HexCell cell in bubblesBoardGameController.logicalHexcellPanel) {
                        if(minCell != null) {
                            if(Vector2.Distance(HexCell.HexToPixel(cell, bubblesBoardGameController.cellSize), pos) < Vector2.Distance(HexCell.HexToPixel(minCell, bubblesBoardGameController.cellSize), pos)) {
                                minCell = cell;
                            }
                        }else{
                            minCell = cell;
                        }
                    }
                }
                hexcell = minCell;
            }

            var newPos = HexCell.HexToPixel(hexcell, bubblesBoardGameController.cellSize);
            transform.DOLocalMove(newPos, 0.1f);
            // The bubble is added before the group search so that it counts toward its own group.
            bubblesBoardGameController.bubblesCells.Add(this);
            List<BubbleCell> bubblesToDestroyColor = new List<BubbleCell>();
            bubblesBoardGameController.GetAllBubbleCellsToDestroyColor(this,bubblesToDestroyColor);
            
            if(bubblesToDestroyColor.Count > 2) {
                int currentBubbleIndex = 0;
                // An interval then a callback, looped Count times, pops one bubble every 0.03s.
                // For example, four bubbles pop at about 0.03, 0.06, 0.09 and 0.12s. The captured
                // index moves forward on each loop.
                Sequence sequence = DOTween.Sequence();
                sequence.AppendInterval(0.03f);
                sequence.AppendCallback(() => {
                    bubblesToDestroyColor[currentBubbleIndex].ExplodeBubble();
                    currentBubbleIndex++;
                });
                sequence.SetLoops(bubblesToDestroyColor.Count);
                sequence.OnComplete(() => {
                    List<BubbleCell> bubblesInAir = bubblesBoardGameController.GetAllBubblesInAir();
                    foreach (BubbleCell bubbleCell in bubblesInAir)
                    {
                        bubbleCell.Drop();
                    }
                    DOVirtual.DelayedCall(0.5f, () =>
                    {
                        bubblesPlayerController.NextPlayerBubble();
                    });




                });

            } else if(bubblesToDestroyColor.Count < 3) {

                bubblesPlayerController.NextPlayerBubble();
                
            }
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBubbleHit, 1f,1f,false,4);
            
        }   
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.CompareTag("minigame.bubbles.bubbleslimit")) {
            // Only bubbles already on the board, and only while Playing, end the game. The
            // collider is turned off so this bubble cannot trigger it again.
            if (this.gameObject.transform.parent == bubblesBoardGameController.bubblesParent) {
                if (bubblesMiniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing) {
                    gameObject.GetComponent<Collider2D>().enabled = false;
                    this.bubblesMiniGameManager.EndMiniGame(GAMEOVER_REASON.FAIL);
                }
            }
        }
        if (other.gameObject.CompareTag("minigame.bubbles.toplimit")) {
            // A shot that is still in flight, and so not yet under bubblesParent, is removed when
            // it reaches the top, and play moves on.
            if (this.gameObject.transform.parent != bubblesBoardGameController.bubblesParent) {
                Destroy(gameObject);
                bubblesPlayerController.NextPlayerBubble();
            }
        }

    }

    /// <summary>
    /// Leaves the board list and falls under strong gravity with a random impulse (x in −4..4, y in
    /// −2..12). It fades to half alpha over 5s and is then destroyed.
    /// </summary>
    public void Drop() {
        bubblesBoardGameController.bubblesCells.Remove(this);
        GetComponent<Collider2D>().enabled = false;
        Rigidbody2D _rigidBody;
        _rigidBody = GetComponent<Rigidbody2D>();
        _rigidBody.isKinematic = false;
        _rigidBody.gravityScale = 400;
        _rigidBody.AddForce(new Vector2(Random.Range(-4f,4f),Random.Range(-2f,12f)), ForceMode2D.Impulse);
        CheckStar(()=>{});
        gameObject.GetComponent<SpriteRenderer>().DOFade(0.5f,5f).OnComplete(()=> {
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Destroy is passed to CheckStar so that a star bubble adds its score before the object
    /// disappears.
    /// </summary>
    public void ExplodeBubble() {
        bubblesBoardGameController.bubblesCells.Remove(this);
        GetComponent<Collider2D>().enabled = false;
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = 0;
        gameObject.transform.DOPunchScale(Vector2.one * 0.8f, 0.1f, 2).OnComplete(() =>
        {
            gameObject.GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,0f);
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameBubblePop, 1f,1f,false,4);
            CheckStar(()=>{
                Destroy(gameObject);
            });
            
        });
    }

    /// <summary>
    /// Star bubbles play a sound and fade the star over 0.4s, then add pointValue before calling
    /// OnCheck. Other bubbles call OnCheck at once.
    /// </summary>
    void CheckStar(UnityEngine.Events.UnityAction OnCheck) {
        if (star == true) {
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameStarCollect, 0.8f, 1.2f, false, 5);
            starGO.GetComponent<SpriteRenderer>().DOFade(0f,0.4f).SetEase(Ease.OutBack).OnComplete(()=> {
                this.bubblesMiniGameManager.minigameStatus.AddToCurrentScore(this.bubblesMiniGameManager.pointValue);

                OnCheck();
            });
        }else{
            OnCheck();
        }
        
    }

    /// <summary>
    /// Keeps the star sprite's visibility and the star flag in step, since CheckStar reads only the
    /// flag.
    /// </summary>
    public void SetStar(bool have) {
        if (have) {
            starGO.GetComponent<SpriteRenderer>().enabled = true;
            star = true;
        }
        else {
            starGO.GetComponent<SpriteRenderer>().enabled = false;
            star = false;
        }
    }

    /// <summary>
    /// Loads the matching sprite from Resources on every call. Any color without a case gets the
    /// white sprite.
    /// </summary>
    public void SetColor(BUBBLE_COLOR color) {
        
        this.color = color;
        switch (color) {
            case BUBBLE_COLOR.GREEN:
                GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("Sprites/Minigames/Bubbles/bubbleGreen");
            break;
            
            case BUBBLE_COLOR.BLUE:
                GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("Sprites/Minigames/Bubbles/bubbleBlue");
            break;

            case BUBBLE_COLOR.ORANGE:
                GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("Sprites/Minigames/Bubbles/bubbleOrange");
            break;

            case BUBBLE_COLOR.PURPLE:
                GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("Sprites/Minigames/Bubbles/bubblePurple");
            break;

            case BUBBLE_COLOR.YELLOW:
                GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("Sprites/Minigames/Bubbles/bubbleYellow");
            break;

            case BUBBLE_COLOR.RED:
                GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("Sprites/Minigames/Bubbles/bubbleRed");
            break;

            default:
                GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("Sprites/Minigames/Bubbles/bubbleWhite");
            break;
            
        }
    }
}
