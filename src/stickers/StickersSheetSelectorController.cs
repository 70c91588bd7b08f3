/*
 * Runs a horizontal sheet carousel. Each frame it finds the sheet container nearest the center
 * marker, eases the panel toward it, and updates the page label and the prize button for that
 * sheet. Show sizes the distance arrays and jumps without animation to the sheet named by the
 * "sheet" scene parameter, or to the first sheet. Update does nothing until Show sets loaded.
 * While dragging is set by StartDrag, the panel is left to the drag; EndDrag lets snapping resume.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class StickersSheetSelectorController : MonoBehaviour {

    public RectTransform panel;

    public GameObject[] stickersSheetContainers;

    public RectTransform center;
    public float firstPositionX;
    public float horizontalPadding;
    public float[] distance;
    public float[] distReposition;

    private bool dragging = false;
    private int minButtonNum;

    private int stickersSheetsQuantity;

    private bool loaded;

    private StickersSheet lastStickerSheetSelected = null;

    public Text paginator;

    public AlbumPrizeButtonContoller buttonPrize;

    private float position;

    public void Show () {
        gameObject.SetActive(true);
        stickersSheetsQuantity = stickersSheetContainers.Length;
        distance = new float[stickersSheetsQuantity];
        distReposition = new float[stickersSheetsQuantity];
        this.loaded = true;
        if (Singleton<SceneLoader>.I.GetParam("sheet") != string.Empty)
        {
            SetItemsPosition(false, int.Parse(Singleton<SceneLoader>.I.GetParam("sheet")));
        } else
        {
            SetItemsPosition(false, 0);
        }
    }

    // Update is called once per frame
    void Update () {
        if (!loaded) return;
        SetItemsPosition(true);
    }

    /// <summary>
    /// Picks the container nearest center by world x; on a tie the highest index wins. With animate
    /// false it snaps to toIndex, or to the nearest sheet when toIndex is -1. With animate true it
    /// eases toward the nearest sheet.
    /// </summary>
    void SetItemsPosition(bool animate, int toIndex = -1)
    {
        for (int i = 0; i < stickersSheetContainers.Length; i++)
        {
            distReposition[i] = center.GetComponent<RectTransform>().position.x - stickersSheetContainers[i].GetComponent<RectTransform>().position.x;
            distance[i] = Mathf.Abs(distReposition[i]);

            // This minimum is taken inside the outer loop over a partly filled array, so only the
            // result from the last pass counts.
            float minDistance = Mathf.Min(distance);

            for (int j = 0; j < stickersSheetContainers.Length; j++)
            {
                if (minDistance == distance[j])
                {
                    minButtonNum = j;
                }
            }
        }

        if (!dragging && !animate)
        {
            if (toIndex > -1)
            {
                // Container indexes start at 0 while sheet ids start at 1. Index 2, for example,
                // shows "3/N" and loads the sheet whose id is 3.
                panel.anchoredPosition = new Vector2(-this.stickersSheetContainers[toIndex].GetComponent<RectTransform>().anchoredPosition.x, panel.anchoredPosition.y);
                this.paginator.text = (toIndex + 1) + "/" + this.stickersSheetContainers.Length.ToString();
                this.buttonPrize.LoadWithSheet(Singleton<AlbumController>.I.stickersSheets.Find(x => x.id == toIndex + 1), false);
            }
            else
            {
                panel.anchoredPosition = new Vector2(-this.stickersSheetContainers[minButtonNum].GetComponent<RectTransform>().anchoredPosition.x, panel.anchoredPosition.y);
                this.paginator.text = (minButtonNum + 1) + "/" + this.stickersSheetContainers.Length.ToString();
                this.buttonPrize.LoadWithSheet(Singleton<AlbumController>.I.stickersSheets.Find(x => x.id == minButtonNum + 1), false);
            }
            
        }
        else if(!dragging)
        {
            // The sheet passed here is taken from stickersSheets by list position, while the prize
            // button looks its sheet up by id.
            LerpToBttn(Singleton<AlbumController>.I.stickersSheets[minButtonNum], -stickersSheetContainers[minButtonNum].GetComponent<RectTransform>().anchoredPosition.x);
            this.paginator.text = (minButtonNum + 1) + "/" + this.stickersSheetContainers.Length.ToString();
            this.buttonPrize.LoadWithSheet(Singleton<AlbumController>.I.stickersSheets.Find(x => x.id == minButtonNum + 1), false);
        }
    }

    /// <summary>
    /// Moves the panel part of the way to position each frame. The page-switch sound plays only
    /// when the nearest sheet changes; the first call just records the sheet.
    /// </summary>
    void LerpToBttn(StickersSheet stickersSheet, float position)
    {
        if (lastStickerSheetSelected == null) lastStickerSheetSelected = stickersSheet;
        if(stickersSheet.id != lastStickerSheetSelected.id)
        {
            lastStickerSheetSelected = stickersSheet;
            Singleton<EazyTools.SoundManager.SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIPageSwitch);
        }
        // At 60 fps the factor is about 0.083, so each frame closes roughly 8% of the remaining
        // gap.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * 5f);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);

        // Writing stops once the new x floors to the same integer as the target. For example,
        // -399.6 and -400 both floor to -400, so the panel stays where it is.
        if (Mathf.Floor(newPosition.x) != Mathf.Floor(position))
        {
            panel.anchoredPosition = newPosition;
        }
    }

    public void StartDrag()
    {
        dragging = true;
    }

    public void EndDrag()
    {
        dragging = false;
    }
}
