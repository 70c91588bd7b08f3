/*
 * Fills one prize sticker card from a Sticker and starts its looping DOTween animations. Show
 * looks the sticker up in the player's sticker status list to decide the "new" badge, loads the
 * sticker art and its border from Resources by image name, scales the card by sprite size and
 * picks an effect by quality. Every tween loops with -1, so it runs until the card object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StickerPrizeElementController : MonoBehaviour {

    public Image stickerImage;
    public Image stickerBg;
    public GameObject stickerContainer;

    public Sticker sticker;

    public Text quantityLabel;

    public Text idLabel;

    public GameObject badgeNew;

    public Image glow;

	public void Show (Sticker sticker) {
        this.sticker = sticker;
        // A sticker with no status entry yet counts as new. Statuses are written only after the
        // whole pack is saved, so a sticker drawn twice in one pack shows the badge both times.
        var state = Singleton<PlayerController>.I.stickersStatus.Find(x => x.idSticker == sticker.id);
        if (state != null) {
            badgeNew.SetActive(false);
        } else {
            badgeNew.SetActive(true);
            badgeNew.GetComponent<RectTransform>().DOScale(new Vector3(1.25f, 1.25f, 1.25f), 0.9f).SetLoops(-1, LoopType.Yoyo);
        }
        stickerImage.sprite = Resources.Load<Sprite>("Sprites/Album/Stickers/" + sticker.imageName);
        stickerBg.sprite = Resources.Load<Sprite>("Sprites/Album/Stickers/" + sticker.imageName + "Border");

        // Averages the sprite's width and height, remaps that through Util.RemapBy0_100 with
        // 50–170 and 1.4–0.7, and clamps the result to 0.7–1.4 whatever the sprite size.
        float scaleContainer = Mathf.Clamp(Util.RemapBy0_100(1.4f, 0.7f, 50f, 170f, (stickerImage.sprite.rect.width + stickerImage.sprite.rect.height) / 2f), 0.7f, 1.4f);

        stickerContainer.GetComponent<RectTransform>().localScale = new Vector3(scaleContainer, scaleContainer, 0f);

        idLabel.text = "#" + this.sticker.id.ToString();

        // Special and unique cards pulse the border colour and turn the glow 60 degrees every 12
        // seconds, incremental so it keeps turning. Other cards drift instead, along a path
        // through two random points within 5 units of (0, -103).
        if(this.sticker.quality == STICKER_QUALITY.SPECIAL)
        {
            stickerBg.DOColor(Util.HexToColor("FFED00"), 0.9f).SetLoops(-1, LoopType.Yoyo);
            glow.gameObject.SetActive(true);
            glow.transform.DORotate(new Vector3(0,0,60), 12f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
        }
        else if(this.sticker.quality == STICKER_QUALITY.UNIQUE)
        {
            stickerBg.color = Util.HexToColor("FFED00");
            stickerBg.DOColor(Util.HexToColor("FF00ED"), 0.9f).SetLoops(-1, LoopType.Yoyo);
            glow.gameObject.SetActive(true);
            glow.transform.DORotate(new Vector3(0, 0, 60), 12f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
        }
        else
        {
            stickerContainer.transform.DOLocalPath(new Vector3[] {
            Vector2.Scale(new Vector2(5f, 5f), Random.insideUnitCircle) + new Vector2(0f, -103f), Vector2.Scale(new Vector2(5f, 5f), Random.insideUnitCircle) + new Vector2(0f, -103f)}, 2.3f,
            PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        }

        // A random tilt between -5 and +5 degrees, yoyoed, applied whatever the quality.
        stickerContainer.transform.DOLocalRotate(new Vector3(0, 0, Random.value * 10f - 5f), 1.9f).SetLoops(-1, LoopType.Yoyo);
    }
}
