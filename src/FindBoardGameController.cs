/*
 * Runs a cup-shuffle round: a ball sits under one cup, the cups swap places in animated arcs, and
 * then player input is enabled with a spoken prompt. Start dresses the character and calls
 * PlayNextLevel. PlayNextLevel picks a 3, 4 or 6 cup layout by level and rebuilds the board
 * through InitBoardGame when the layout changes. It then queues a DOTween timeline that shows the
 * ball, hides every cup and loops DoRandomMove. DoRandomMove chooses neighbouring pairs through
 * GetNeighborCups, and each cup's isMoving flag keeps it out of new swaps until its own animation
 * ends.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using System.Collections.Generic;
using UnityEngine;

public class FindBoardGameController : MonoBehaviour
{
    FindMiniGameManager findMiniGameManager;

    public GameObject cupPrefab;
    public Sprite starSprite;

    [SerializeField] Transform[] cups6Position;
    [SerializeField] Transform[] cups4Position;
    [SerializeField] Transform[] cups3Position;
    /// <summary>
    /// The layout in use; PlayNextLevel compares it by reference with the previous one to decide
    /// whether to rebuild.
    /// </summary>
    Transform[] currentPositions;
    /// <summary>
    /// Holds every cup in row-major creation order; a cup's grid cell lives in
    /// positionInLogicalBoardCup and is swapped on each move, while the list order stays fixed.
    /// </summary>
    public List<FindCup> logicalBoardCup;
    public Spine.Unity.SkeletonAnimation character;
    
    public bool playerActionEnabled;
    /// <summary>
    /// Starts at 0 and is incremented before use, so the first round is level 1.
    /// </summary>
    int level;
    /// <summary>
    /// Raised by one at the start of each round, so round 1 loops 5 times.
    /// </summary>
    int repeateTimes = 4;
    float repeatingFrequency = 0.6f;
    void Start()
    {

        findMiniGameManager = GameObject.FindObjectOfType<FindMiniGameManager>();

        logicalBoardCup = new List<FindCup>();
        InjectAssets();
        character.AnimationState.SetAnimation(0, "minigames_idle", true);
        PlayNextLevel();
        findMiniGameManager.InitMiniGame();
    }

    public void PlayNextLevel(bool forceShow = false)
    {
        level++;

        if(logicalBoardCup != null)
        {
            // Covers every cup before the layout may be replaced, so no cup stays revealed into
            // the new round.
            RevealCups(false, false);
        }

        Transform[] oldPositions = currentPositions;

        // Levels 1–2 use three cups, 3–4 use four cups worth 2 points, and 5 and up use six cups
        // worth 3 points.
        if (level <= 2)
        {
            currentPositions = cups3Position;
        }
        else if (level <= 4)
        {
            currentPositions = cups4Position;
            findMiniGameManager.pointValue = 2;
        }
        else
        {
            currentPositions = cups6Position;
            findMiniGameManager.pointValue = 3;
        }

        Sequence s2 = DOTween.Sequence();

        // The board is rebuilt only when the layout array changes or forceShow asks for it;
        // otherwise the same cups and ball stay in place.
        if (oldPositions != currentPositions || forceShow)
        {
            s2.AppendCallback(() =>
            {
                /*Erase all the cups seen until now*/
                GameObject[] cups = GameObject.FindGameObjectsWithTag("minigame.find.cup");
                foreach (GameObject go in cups)
                {
                    // Old cups are found by tag rather than through the list; clearing the list
                    // afterwards leaves it holding only the new cups.
                    Destroy(go);
                }
                logicalBoardCup.Clear();
                InitBoardGame();

            });
            s2.AppendInterval(1f);
            s2.AppendCallback(() =>
            {
                /*show the cup with the ball a little bit before starting the loop*/
                RevealCups(true, true);
            });
        }
        /*give a bit of time for the player to understand
         *where is the ball, after the time hide all the cups
         */
        s2.AppendInterval(1f);
        s2.AppendCallback(() =>
        {
            RevealCups(false, false);
        });
        // Both fields change now, before the queued callbacks run, and the closures read them
        // later, so they see the updated values.
        repeateTimes++;
        // Shortens the interval by 0.02 times the fourth root of the level, kept within 0.3–0.8 s;
        // at level 1, 0.6 − 0.1 × 1 / 5 = 0.58.
        repeatingFrequency = Mathf.Clamp(repeatingFrequency - 0.1f * (Mathf.Sqrt(Mathf.Sqrt(level)) / 5f), 0.3f, 0.8f);
        s2.AppendInterval(1f);
        s2.AppendCallback(() =>
        {
            // s1 is the looping timeline; s is one shuffle step that checks s1's completed loops
            // to decide whether this is the final move.
            Sequence s1 = DOTween.Sequence();

            Sequence s = DOTween.Sequence();
            s.AppendCallback(() =>
            {
                if (s1.CompletedLoops() == repeateTimes)
                {
                    /*do the last move and ask if the player found it*/
                    DoRandomMove(() =>
                    {
                        // Input is enabled only after the final move's animation completes.
                        playerActionEnabled = true;
                        DOVirtual.DelayedCall(0.15f, () =>
                        {
                            // The integer Random.Range excludes its upper bound, so this plays
                            // talk01 to talk05.
                            character.state.SetAnimation(0, "talk0" + UnityEngine.Random.Range(1, 6), false);
                        });
                        SpeechBubbleController.CreateSpeechBubble(GameObjectTranslator.i18n("Word.Find"), new Vector2(-52, 310), () => {


                        }, false);
                    });
                }
                else
                {
                    DoRandomMove();
                }
            });

            s1.AppendInterval(repeatingFrequency);
            // Up to level 6 each loop runs step s; above level 6 a plain move takes its place.
            // Above level 4 s is appended once more.
            if(level <= 6 )
            {
                s1.Append(s);
            }
            else
            {
                s1.AppendCallback(() =>
                {
                    DoRandomMove();
                });
            }
            
            if(level > 4)
            {
                s1.Append(s);
            }
            s1.SetLoops(repeateTimes);
        });
    }

    /// <summary>
    /// Creates one cup per position, parented to it, and numbers them row-major; with six
    /// positions, index 4 gets cell (1, 1).
    /// </summary>
    private void InitBoardGame()
    {
        int rows;
        int cols;
        switch (currentPositions.Length)
        {
            case 3:
                rows = 1;
                cols = 3;
                break;
            case 4:
                rows = 2;
                cols = 2;
                break;
            case 6:
                rows = 2;
                cols = 3;
                break;
            default:
                rows = 0;
                cols = 0;
                break;
        }

        int index = 0;
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                GameObject cup = GameObject.Instantiate(cupPrefab, currentPositions[index].position, Quaternion.identity, currentPositions[index]);

                FindCup fc = cup.GetComponent<FindCup>();
                fc.positionInLogicalBoardCup = new Vector2(i, j);
                logicalBoardCup.Add(fc);
                index++;
            }
        }

        /*first randomly generated ball*/
        logicalBoardCup[UnityEngine.Random.Range(0, logicalBoardCup.Count)].SetBall(true);
    }

    /// <summary>
    /// Swaps two adjacent cups, diagonals included, in both the logical grid and on screen, then
    /// calls onCompleteCallback when the swap sequence completes.
    /// </summary>
    private void DoRandomMove(UnityEngine.Events.UnityAction onCompleteCallback = null)
    {

        // The origin is the first free neighbour of a random cup rather than that cup itself, so
        // it is never a cup marked as moving.
        FindCup cupOrigin = GetNeighborCups(logicalBoardCup[UnityEngine.Random.Range(0, logicalBoardCup.Count)])[0];
        List<FindCup> neighbors = GetNeighborCups(cupOrigin);
        int index = UnityEngine.Random.Range(0, neighbors.Count);
        FindCup cupTarget = neighbors[index];

        // Marking both cups keeps GetNeighborCups from choosing them until their scale tweens
        // finish.
        cupOrigin.isMoving = true;
        cupTarget.isMoving = true;
        // Cells are exchanged before animating, so the coordinates read below describe the end
        // state: the origin now holds the target's former cell.
        var tempPosition = cupOrigin.positionInLogicalBoardCup;
        cupOrigin.positionInLogicalBoardCup = cupTarget.positionInLogicalBoardCup;
        cupTarget.positionInLogicalBoardCup = tempPosition;

        // At level 1's 0.58 s interval, a move takes 0.43 s.
        float duration = repeatingFrequency - 0.15f;
        float heightBow = 40;
        var originPosAux = cupOrigin.gameObject.transform.position;
        var originParentAux = cupOrigin.gameObject.transform.parent;
        var targetPosAux = cupTarget.gameObject.transform.position;
        var targetParentAux = cupTarget.gameObject.transform.parent;

        // Each cup bows 40 units off this midpoint in opposite directions, so the two paths curve
        // apart.
        Vector3 middlePosition = Vector3.Lerp(cupOrigin.gameObject.transform.position, cupTarget.gameObject.transform.position, 0.5f);

        var pathType = PathType.CatmullRom;
        float delayToStart = 0.05f;

        int originBoardX = (int)cupOrigin.positionInLogicalBoardCup.x;
        int originBoardY = (int)cupOrigin.positionInLogicalBoardCup.y;
        int targetBoardX = (int)cupTarget.positionInLogicalBoardCup.x;
        int targetBoardY = (int)cupTarget.positionInLogicalBoardCup.y;

        Sequence s = DOTween.Sequence();

        // The case depends on the post-swap cells: both coordinates differ in the same sense, in
        // opposite senses, only the first differs, or only the second; each case picks its own bow
        // offset.
        if (originBoardX > targetBoardX && originBoardY > targetBoardY ||
            originBoardX < targetBoardX && originBoardY < targetBoardY)
        {
            /*top right and bottom left*/
            s.Append(cupOrigin.gameObject.transform.DOPath(new[] { middlePosition + new Vector3(heightBow, heightBow), targetPosAux }, duration, pathType).SetEase(Ease.InOutSine));
            s.Insert(delayToStart, cupTarget.gameObject.transform.DOPath(new[] { middlePosition + new Vector3(-heightBow, -heightBow), originPosAux }, duration, pathType).SetEase(Ease.InOutSine));

        }
        else if (originBoardX > targetBoardX && originBoardY < targetBoardY ||
            originBoardX < targetBoardX && originBoardY > targetBoardY)
        {
            s.Append(cupOrigin.gameObject.transform.DOPath(new[] { middlePosition + new Vector3(heightBow, -heightBow), targetPosAux }, duration, pathType).SetEase(Ease.InOutSine));
            s.Insert(delayToStart, cupTarget.gameObject.transform.DOPath(new[] { middlePosition + new Vector3(-heightBow, heightBow), originPosAux }, duration, pathType).SetEase(Ease.InOutSine));
        }
        else if (originBoardX != targetBoardX)
        {
            s.Append(cupOrigin.gameObject.transform.DOPath(new[] { middlePosition + new Vector3(heightBow, 0), targetPosAux }, duration, pathType).SetEase(Ease.InOutSine));
            s.Insert(delayToStart, cupTarget.gameObject.transform.DOPath(new[] { middlePosition + new Vector3(-heightBow, 0), originPosAux }, duration, pathType).SetEase(Ease.InOutSine));
        }
        else if (originBoardY != targetBoardY)
        {
            s.Append(cupOrigin.gameObject.transform.DOPath(new[] { middlePosition + new Vector3(0, heightBow), targetPosAux }, duration, pathType).SetEase(Ease.InOutSine));
            s.Insert(delayToStart, cupTarget.gameObject.transform.DOPath(new[] { middlePosition + new Vector3(0, -heightBow), originPosAux }, duration, pathType).SetEase(Ease.InOutSine));
        }

        if(onCompleteCallback != null)
        {
            s.OnComplete(() =>
            {
                onCompleteCallback();
            });
        }


        // Parents are swapped at once, so each cup belongs to its destination position for the
        // whole move.
        cupOrigin.gameObject.transform.parent = targetParentAux;
        // The scale tween lasts as long as the path, and its completion clears isMoving; the
        // target's tween uses the same 0.05 s delay as its path.
        cupOrigin.gameObject.transform.DOScale(Vector3.one, duration).OnComplete(() =>
        {
            cupOrigin.isMoving = false;
        });
        cupTarget.gameObject.transform.parent = originParentAux;
        DOVirtual.DelayedCall(delayToStart, () =>
        {
            cupTarget.gameObject.transform.DOScale(Vector3.one, duration).OnComplete(() =>
            {
                cupTarget.isMoving = false;
            });
        });
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxMinigameFindMoveCups);
    }

    /// <summary>
    /// Returns every other free cup within one step in both coordinates; on the 2 × 3 board, cell
    /// (0, 1) can have all five others.
    /// </summary>
    List<FindCup> GetNeighborCups(FindCup cup)
    {
        List<FindCup> neighborCups = new List<FindCup>();

        int x = (int)cup.positionInLogicalBoardCup.x;
        int y = (int)cup.positionInLogicalBoardCup.y;

        foreach (FindCup c in logicalBoardCup)
        {
            if (c != cup && !c.isMoving &&
                Mathf.Abs(c.positionInLogicalBoardCup.x - x) <= 1 && Mathf.Abs(c.positionInLogicalBoardCup.y - y) <= 1)
            {
                neighborCups.Add(c);
            }
        }
        return neighborCups;
    }

    /// <summary>
    /// With onlyBall true, only the cup holding the ball is shown or hidden.
    /// </summary>
    void RevealCups(bool show, bool onlyBall)
    {
        foreach (FindCup fc in logicalBoardCup)
        {
            if (!fc.haveTheBall() && onlyBall)
            {
                continue;
            }
            if (show)
            {
                fc.Show();
            }
            else
            {
                fc.Hide();
            }
        }

    }
    /// <summary>
    /// Applies defaults first, then equipped bought items, which overwrite defaults in the same
    /// slot. Jackets also set both sleeves: hidden for defaults, and suffixed _sleeve_l or
    /// _sleeve_r for bought ones.
    /// </summary>
    void InjectAssets()
    {
        foreach (ClothesObject defaultClothe in Singleton<ProductController>.I.productsClothes.FindAll(x => x.byDefault == true))
        {
            if (defaultClothe.type == "skins")
            {
                character.Skeleton.SetSkin("normal");
            }
            else
            {
                character.Skeleton.SetAttachment(defaultClothe.slotName, defaultClothe.attachmentName);
            }
            if (defaultClothe.type == "jackets")
            {
                character.Skeleton.SetAttachment("sleeve_l", "assets/hide");
                character.Skeleton.SetAttachment("sleeve_r", "assets/hide");
            }
        }
        foreach (BoughtClothesObject boughtClothe in Singleton<PlayerController>.I.boughtClothes.FindAll(x => x.Equipped() && x.GetProductObject().byDefault == false))
        {
            ClothesObject co = Singleton<ProductController>.I.productsClothes.Find(x => x.id == boughtClothe.id);
            if (co.type == "skins")
            {
                character.Skeleton.SetSkin(co.slotName);
            }
            else
            {
                character.Skeleton.SetAttachment(co.slotName, co.attachmentName);
                if (co.type == "jackets")
                {
                    character.Skeleton.SetAttachment("sleeve_l", co.attachmentName + "_sleeve_l");
                    character.Skeleton.SetAttachment("sleeve_r", co.attachmentName + "_sleeve_r");
                }
            }
        }
    }
}
