/*
 * Builds and keeps a hex-grid board of bubble objects under bubblesParent, and answers neighbour,
 * cluster and emptiness queries about it. Start caches the sprite width and derives cellSize.
 * CreateHexCellBoard then fills the first bubblePanelHeight rows of a logical panel from
 * HexCell.HexPanel. AddBubblesRow appends one row past lastMainHexCell and tweens the whole parent
 * down by one row height. bubblesCells and logicalHexcellPanel are the shared state every query
 * scans, and InstantiateBubble both positions a bubble and registers it there.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BubblesBoardGameController : MonoBehaviour
{
    /// <summary>
    /// Every bubble placed on the board, each carrying its cube cell; the neighbour, air and
    /// emptiness checks scan this list linearly.
    /// </summary>
    [HideInInspector]
    public List<BubbleCell> bubblesCells;

    /// <summary>
    /// Cells that count as inside the board: the initial panel plus every row added later.
    /// </summary>
    [HideInInspector]
    public List<HexCell> logicalHexcellPanel;

    /// <summary>
    /// Even panel rows get gridEmptyWidth cells and odd rows one fewer, so the width must be at
    /// least 2 for HexRow to receive a non-empty length.
    /// </summary>
    public int gridEmptyWidth;
    public int gridEmptyHeight;
    /// <summary>
    /// Rows that start filled; this must not exceed gridEmptyHeight, or CreateHexCellBoard indexes
    /// past the end of the panel.
    /// </summary>
    public int bubblePanelHeight;

    private Vector3 resetPosition;
    /// <summary>
    /// First cell of the newest row. Its Y marks the anchor row used by GetAllBubblesInAir, and its
    /// parity picks the next row's offset and length.
    /// </summary>
    private HexCell lastMainHexCell;
    private DG.Tweening.Tween boardMovement;

    public Transform bubblesParent;
    public GameObject bubblePrefab;

    public float cellSize;
    private float hexWidth;
    private float offset;
    public int colorsAmount;

    void Start()
    {
        // Saved so BoardContinue can move the parent back after rows have shifted it down.
        resetPosition = bubblesParent.position;
        hexWidth = bubblePrefab.gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
        // A pointy-top hex is sqrt(3) times its size wide, so a 1-unit-wide sprite gives cellSize
        // ≈ 0.577 with offset 0; a larger offset spreads the bubbles apart.
        cellSize = hexWidth / Mathf.Sqrt(3) + offset;

        CreateHexCellBoard();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            AddBubblesRow();
        }
    }

    private void CreateHexCellBoard()
    {
        // Resetting the anchor to the origin matters on BoardContinue, where earlier rows had
        // moved it.
        lastMainHexCell = new HexCell(0, 0, 0);
        logicalHexcellPanel = HexCell.HexPanel(lastMainHexCell, gridEmptyWidth, gridEmptyHeight);
        
        // Counts the cells in rows of alternating width and width-1. For example, width 8 and 5
        // rows give 8*5 - 5/2 = 40 - 2 = 38 = 8+7+8+7+8. The remaining panel cells stay empty but
        // still count as on the board.
        int logicalHexcellPanelNeededCount = gridEmptyWidth * bubblePanelHeight - bubblePanelHeight / 2;

        for (int i = 0; i < logicalHexcellPanelNeededCount; i++)
        {
            HexCell hexcell = logicalHexcellPanel[i];
            InstantiateBubble(hexcell);
        }
    }

    public void BoardEnd()
    {

    }

    public void BoardContinue()
    {
        // The lists are emptied first, so no query sees bubbles whose Destroy only takes effect at
        // the end of the frame.
        bubblesCells.Clear();
        logicalHexcellPanel.Clear();

        foreach (Transform child in bubblesParent)
        {
            Destroy(child.gameObject);
        }

        bubblesParent.position = resetPosition;

        CreateHexCellBoard();
    }

    public void AddBubblesRow()
    {
        List<HexCell> newRow;

        // Offset alternates with Y parity. From Y 0 the new row starts DOWN_RIGHT at (0,1,-1) with
        // width-1 cells, and from that odd Y the next one starts DOWN_LEFT at (-1,2,-1) with full
        // width. This mirrors HexPanel's long and short rows, and each new row's Y is one more
        // than before.
        if (lastMainHexCell.Y % 2 != 0)
        {
            newRow = HexCell.HexRow(HexCell.Add(lastMainHexCell, HexCell.GetDirection(HEX_DIRECTION.DOWN_LEFT)), gridEmptyWidth);
        }
        else
        {
            newRow = HexCell.HexRow(HexCell.Add(lastMainHexCell, HexCell.GetDirection(HEX_DIRECTION.DOWN_RIGHT)), gridEmptyWidth - 1);
        }

        lastMainHexCell = newRow[0];
        logicalHexcellPanel.AddRange(newRow);

        foreach (HexCell newCell in newRow)
        {
            InstantiateBubble(newCell);
        }

        // Finishing any running slide first puts the parent at its target, so the new target is
        // computed from a settled position rather than a mid-bounce one.
        boardMovement.Complete();
        // hexWidth * sqrt(3)/2 equals 1.5 * cellSize when offset is 0, which is the vertical gap
        // HexToPixel puts between rows.
        boardMovement = bubblesParent.transform.DOMoveY(bubblesParent.transform.position.y - hexWidth * (Mathf.Sqrt(3) / 2), 0.5f).SetEase(Ease.OutBounce);
    }

    private void InstantiateBubble(HexCell hexcell)
    {
        GameObject newInstantiatedBubble = GetRandomBubble();
        BubbleCell bubbleCell = newInstantiatedBubble.GetComponent<BubbleCell>();

        bubbleCell.hexcell = hexcell;

        // Local to bubblesParent, so the bubble moves with the board's slides.
        Vector2 instantiatedPixels = HexCell.HexToPixel(hexcell, cellSize);
        newInstantiatedBubble.transform.localPosition = instantiatedPixels;

        bubblesCells.Add(bubbleCell);
    }

    public GameObject GetRandomBubble()
    {
        GameObject bubble = Instantiate(bubblePrefab, Vector2.zero, Quaternion.identity, bubblesParent);
        BubbleCell bubbleCell = bubble.GetComponent<BubbleCell>();

        // Integer Random.Range excludes the maximum, so indices run from 0 to colorsAmount-1.
        int randomColorIndex = Random.Range(0, colorsAmount);
        bubbleCell.SetColor((BUBBLE_COLOR)randomColorIndex);

        // 0 to 100 inclusive is 101 values, so 0-19 gives a star about 19.8% of the time.
        int randomSpecial = Random.Range(0, 101);
        if (randomSpecial < 20)
        {
            bubbleCell.SetStar(true);
        }
        
        return bubble;
    }

    public List<BubbleCell> GetNeighborsBubbleCells(BubbleCell bubbleCellSource)
    {
        // The result follows bubblesCells order and leaves out neighbour cells with no bubble.
        List<HexCell> neigborsHexCell = HexCell.GetAllNeighbors(bubbleCellSource.hexcell);

        List<BubbleCell> neightborsBubbleCell = new List<BubbleCell>();
        foreach(BubbleCell bubbleCell in bubblesCells)
        {
            foreach(HexCell hexCell in neigborsHexCell)
            {
                if(HexCell.AreEquals(bubbleCell.hexcell, hexCell))
                {
                    neightborsBubbleCell.Add(bubbleCell);
                }
            }
        }

        return neightborsBubbleCell;
    }

    public List<BubbleCell> GetNeighborsBubbleCellsColor(BubbleCell bubbleCellSource)
    {
        List<BubbleCell> neightborsBubbleCell = GetNeighborsBubbleCells(bubbleCellSource);

        List<BubbleCell> neightborsBubbleCellColor = new List<BubbleCell>();
        foreach(BubbleCell bubbleCell in neightborsBubbleCell)
        {
            if(bubbleCell.color == bubbleCellSource.color)
            {
                neightborsBubbleCellColor.Add(bubbleCell);
            }
        }

        return neightborsBubbleCellColor;
    }

    /// <summary>
    /// Flood fill over same-coloured neighbours, with the caller's list as both output and visited
    /// set. The source joins only when reached back from a matching neighbour, so a bubble with no
    /// same-coloured neighbour leaves the list unchanged. Recursion depth grows with cluster size.
    /// </summary>
    public void GetAllBubbleCellsToDestroyColor(BubbleCell bubbleCellSource, List<BubbleCell> bubblesToDestroy)
    {
        List<BubbleCell> neightborsBubbleCellColor = GetNeighborsBubbleCellsColor(bubbleCellSource);
        foreach(BubbleCell bubbleCell in neightborsBubbleCellColor)
        {
            if(!bubblesToDestroy.Contains(bubbleCell))
            {
                bubblesToDestroy.Add(bubbleCell);
                GetAllBubbleCellsToDestroyColor(bubbleCell, bubblesToDestroy);
            }
        }
    }

    /// <summary>
    /// Same flood fill without the colour test; the source ends up in the list only if it has at
    /// least one neighbour.
    /// </summary>
    public void GetAllUnitedBubbles(BubbleCell bubbleCellSource, List<BubbleCell> unitedBubbles)
    {
        List<BubbleCell> neightborsBubbleCell = GetNeighborsBubbleCells(bubbleCellSource);
        foreach(BubbleCell bubbleCell in neightborsBubbleCell)
        {
            if(!unitedBubbles.Contains(bubbleCell))
            {
                unitedBubbles.Add(bubbleCell);
                GetAllUnitedBubbles(bubbleCell, unitedBubbles);
            }
        }
    }

    /// <summary>
    /// Returns bubbles whose connected group has no member on the anchor row (lastMainHexCell.Y).
    /// Grounded groups go into bubblesProcessed and airborne ones into the result, so each group is
    /// searched once.
    /// </summary>
    public List<BubbleCell> GetAllBubblesInAir()
    {
        List<BubbleCell> bubbleCellInAir = new List<BubbleCell>();

        List<BubbleCell> bubblesProcessed = new List<BubbleCell>();
        foreach(BubbleCell bubbleCell in bubblesCells)
        {
            if(!bubbleCellInAir.Contains(bubbleCell) && !bubblesProcessed.Contains(bubbleCell))
            {
                List<BubbleCell> unitedBubbles = new List<BubbleCell>();
                GetAllUnitedBubbles(bubbleCell, unitedBubbles);
                
                // Covers the source itself, which is missing from unitedBubbles when it has no
                // neighbours: an isolated bubble on the anchor row stays, and one elsewhere counts
                // as in the air.
                bool isInAir = bubbleCell.hexcell.Y != lastMainHexCell.Y;
                foreach(BubbleCell _bubbleCell in unitedBubbles)
                {
                    if(_bubbleCell.hexcell.Y == lastMainHexCell.Y)
                    {
                        isInAir = false;
                        break;
                    }
                }

                if(isInAir)
                {
                    bubbleCellInAir.Add(bubbleCell);
                    // The source is filtered out because it was just added and can also appear in
                    // its own group.
                    bubbleCellInAir.AddRange(unitedBubbles.FindAll(b => b != bubbleCell));
                }
                else
                {
                    bubblesProcessed.AddRange(unitedBubbles);
                }
            }
        }

        return bubbleCellInAir;
    }

    public bool CellIsInBoard(HexCell hexcell)
    {
        bool isInBoard = false;

        foreach (HexCell logicalHexCell in logicalHexcellPanel)
        {
            if(HexCell.AreEquals(logicalHexCell, hexcell))
            {
                isInBoard = true;
                break;
            }
        }

        return isInBoard;
    }

    /// <summary>
    /// True only for a cell inside the board with no bubble on it; a cell outside the panel counts
    /// as not empty, so GetAllEmptyNeigbors never returns it.
    /// </summary>
    public bool CellIsEmpty(HexCell hexcell)
    {
        bool isInBoard = CellIsInBoard(hexcell);

        bool isEmpty = true;

        if(isInBoard)
        {
            foreach (BubbleCell bubbleCell in bubblesCells)
            {
                if(HexCell.AreEquals(bubbleCell.hexcell, hexcell))
                {
                    isEmpty = false;
                    break;
                }
            }    
        }
        else
        {
            isEmpty = false;
        }

        return isEmpty;
    }

    public List<HexCell> GetAllEmptyNeigbors(HexCell hexcell)
    {
        List<HexCell> allNeigbors = HexCell.GetAllNeighbors(hexcell);
        List<HexCell> emptyNeighbors = new List<HexCell>();

        foreach(HexCell _hexcell in allNeigbors)
        {
            if(CellIsEmpty(_hexcell))
            {
                emptyNeighbors.Add(_hexcell);
            }
        }

        return emptyNeighbors;
    }
}
