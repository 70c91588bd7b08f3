/*
 * Runs the sticker pack opening screen: it shows up to three bought packs as Spine skeletons,
 * opens the top one, deals its stickers out as cards and records them for the player. Load builds
 * the stack from PlayerController's bought packs and sets currentStickersPackObject to the top
 * pack. OpenStickersPack animates that pack and, after 0.5 seconds, AnimateStickerPackOpening
 * spawns cards on a timed schedule chosen by pack id, then saves them through SaveEarnedStickers.
 * Done resets the screen, reloads the stack and the sheets, and destroys the spawned cards. Cards
 * come from GetStickerPrizeElement and fly out through AnimateStickerPrize.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class StickersPacksStackController : MonoBehaviour {

    /// <summary>
    /// Load fills slots 0–2. Slot 0 is the pack that gets opened; slots 1 and 2 are the packs
    /// behind it.
    /// </summary>
    public List<SkeletonGraphic> stackOfStickersPacks;

    public List<StickersSheetElementController> sheets;

    public GameObject stickerDefaultPositions;

    /// <summary>
    /// Target slots for the dealt cards, one per sticker. Pack id 1 uses normal entries 0–2, id 2
    /// uses special entries 0–4, and id 3 uses unique entries 0–6.
    /// </summary>
    public List<GameObject> normalPackPositions;

    public List<GameObject> specialPackPositions;

    public List<GameObject> uniquePackPositions;

    public Image bg;

    public Button buttonDone;

    /// <summary>
    /// Set by Load to the pack in slot 0. AnimateStickerPackOpening decrements its quantity and
    /// branches on its id.
    /// </summary>
    public BoughtStickersPackObject currentStickersPackObject;

    public void Load () {
        // The Done button stays hidden and fully transparent until a pack finishes dealing.
        buttonDone.gameObject.SetActive(false);
        foreach(var skel in stackOfStickersPacks)
        {
            skel.gameObject.SetActive(false);
        }
        buttonDone.GetComponent<Image>().DOFade(0f, 0f);
        int index = 0;
        // Walks pack ids 3, 2, 1 so that the highest id present lands in slot 0 and is opened
        // first. Each unit of currentQuantity takes one slot.
        for (int i = 3; i > 0; i--)
        {
            foreach (var stickersPack in Singleton<PlayerController>.I.boughtStickersPacks.FindAll(x => x.id == (i)).FindAll(y => y.currentQuantity > 0))
            {
                for(int j = 0; j < stickersPack.currentQuantity; j++)
                {
                    // Fading back to 1 undoes the fade-out that OpenStickersPack gave slots 1 and
                    // 2 during an earlier opening.
                    stackOfStickersPacks[index].DOFade(1f, 0.1f);
                    stackOfStickersPacks[index].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", false);
                    stackOfStickersPacks[index].gameObject.SetActive(true);
                    // The Spine skin is picked by the product's imageName, and the slot object is
                    // renamed to the product id.
                    stackOfStickersPacks[index].Skeleton.SetSkin(stickersPack.GetProductObject().imageName);
                    stackOfStickersPacks[index].name = stickersPack.GetProductObject().id.ToString();
                    // Only the first slot filled sets currentStickersPackObject. If no packs are
                    // left, it keeps its previous value.
                    if(index == 0)
                    {
                        currentStickersPackObject = stickersPack;
                    }
                    index++;
                    // The three breaks end every loop once three slots are filled. Example: one id
                    // 3 pack with quantity 1 and one id 1 pack with quantity 5 fill slot 0 with id
                    // 3 and slots 1 and 2 with id 1.
                    if (index > 2) break;
                }
                if (index > 2) break;
            }
            if (index > 2) break;
        }
    }

    private void Start()
    {
        Load();
    }

    public void OpenStickersPack(GameObject sender)
    {
        bg.gameObject.SetActive(true);
        // Turning off the top pack's button blocks a second opening until Done turns it back on.
        stackOfStickersPacks[0].GetComponent<Button>().interactable = false;
        bg.DOFade(1f, 0.2f);
        stackOfStickersPacks[1].DOFade(0f, 0.2f);
        stackOfStickersPacks[2].DOFade(0f, 0.2f);
        Singleton<EazyTools.SoundManager.SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIStickersPackOpen);
        // Pops the pack up to 1.2 over 0.5 seconds, then settles it back to 1 in 0.1 seconds.
        stackOfStickersPacks[0].transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f).SetEase(Ease.OutBack).OnComplete(delegate () {
            stackOfStickersPacks[0].transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetEase(Ease.OutSine);
        });

        // The 0.5 second interval matches the pop, so the opening animation starts after it ends.
        Sequence sceneSecuence = DOTween.Sequence();
        sceneSecuence.AppendInterval(0.5f);
        sceneSecuence.AppendCallback(delegate () {
            AnimateStickerPackOpening();
        });
    }

    /// <summary>
    /// Plays the Spine "opening" animation and, 0.6 seconds later, deals cards by pack id. Id 1
    /// gives three commons at 0, 0.4 and 0.8 seconds. Id 2 gives four commons then one special,
    /// 0.35 seconds apart. Id 3 gives four commons, two specials and one unique, 0.3 seconds apart.
    /// Any other id deals no cards and never shows the Done button.
    /// </summary>
    private void AnimateStickerPackOpening()
    {
        stackOfStickersPacks[0].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "opening", false);
        // The quantity comes off at once, before any sticker is saved.
        this.currentStickersPackObject.currentQuantity -= 1;
        // Every delayed callback adds its sticker to this one list, which is saved once from the
        // last callback's OnComplete.
        List<Sticker> earnedStickers = new List<Sticker>();
        // The true argument makes these delayed calls ignore Time.timeScale.
        DOVirtual.DelayedCall(0.6f, delegate () {
            
            if(this.currentStickersPackObject.id == 1)
            {
                var stickerPrizeElement = GetStickerPrizeElement();
                var newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                earnedStickers.Add(newSticker);
                stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                AnimateStickerPrize(stickerPrizeElement, normalPackPositions[0].transform.position);
                // stickerPrizeElement and newSticker are captured locals shared by every callback
                // in this branch, and each callback reassigns them before using them.
                DOVirtual.DelayedCall(0.4f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, normalPackPositions[1].transform.position);
                }, true);
                DOVirtual.DelayedCall(0.8f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, normalPackPositions[2].transform.position);
                }, true).OnComplete(delegate () {
                    stackOfStickersPacks[0].GetComponent<SkeletonGraphic>().DOFade(0f, 0.5f).OnComplete(delegate () {
                        buttonDone.gameObject.SetActive(true);
                        buttonDone.GetComponent<Image>().DOFade(1f, 0.2f);
                        stackOfStickersPacks[0].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
                    });
                    SaveEarnedStickers(earnedStickers);
                });
            }

            // Pack id 2 places its five cards at specialPackPositions 0–4.
            if (this.currentStickersPackObject.id == 2)
            {
                var stickerPrizeElement = GetStickerPrizeElement();
                var newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                earnedStickers.Add(newSticker);
                stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                AnimateStickerPrize(stickerPrizeElement, specialPackPositions[0].transform.position);
                DOVirtual.DelayedCall(0.35f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, specialPackPositions[1].transform.position);
                }, true);
                DOVirtual.DelayedCall(0.7f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, specialPackPositions[2].transform.position);
                }, true);
                DOVirtual.DelayedCall(1.05f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, specialPackPositions[3].transform.position);
                }, true);
                DOVirtual.DelayedCall(1.35f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    // The fifth and last card of pack id 2 is drawn as SPECIAL instead of COMMON.
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.SPECIAL);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, specialPackPositions[4].transform.position);
                }, true).OnComplete(delegate () {
                    stackOfStickersPacks[0].GetComponent<SkeletonGraphic>().DOFade(0f, 0.5f).OnComplete(delegate () {
                        buttonDone.gameObject.SetActive(true);
                        buttonDone.GetComponent<Image>().DOFade(1f, 0.2f);
                        stackOfStickersPacks[0].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
                    });
                    SaveEarnedStickers(earnedStickers);
                });
            }
            // For pack id 3, cards five and six are drawn as SPECIAL and card seven as UNIQUE,
            // placed at uniquePackPositions 0–6.
            if (this.currentStickersPackObject.id == 3)
            {
                var stickerPrizeElement = GetStickerPrizeElement();
                var newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                earnedStickers.Add(newSticker);
                stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                AnimateStickerPrize(stickerPrizeElement, uniquePackPositions[0].transform.position);
                DOVirtual.DelayedCall(0.3f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, uniquePackPositions[1].transform.position);
                }, true);
                DOVirtual.DelayedCall(0.6f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, uniquePackPositions[2].transform.position);
                }, true);
                DOVirtual.DelayedCall(0.9f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.COMMON);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, uniquePackPositions[3].transform.position);
                }, true);
                DOVirtual.DelayedCall(1.2f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.SPECIAL);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, uniquePackPositions[4].transform.position);
                }, true);
                DOVirtual.DelayedCall(1.5f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.SPECIAL);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, uniquePackPositions[5].transform.position);
                }, true);
                DOVirtual.DelayedCall(1.8f, delegate () {
                    stickerPrizeElement = GetStickerPrizeElement();
                    newSticker = Singleton<AlbumController>.I.GetRandomSticker(STICKER_QUALITY.UNIQUE);
                    earnedStickers.Add(newSticker);
                    stickerPrizeElement.GetComponent<StickerPrizeElementController>().Show(newSticker);
                    AnimateStickerPrize(stickerPrizeElement, uniquePackPositions[6].transform.position);
                }, true).OnComplete(delegate () {
                    stackOfStickersPacks[0].GetComponent<SkeletonGraphic>().DOFade(0f, 0.5f).OnComplete(delegate () {
                        buttonDone.gameObject.SetActive(true);
                        buttonDone.GetComponent<Image>().DOFade(1f, 0.2f);
                        stackOfStickersPacks[0].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
                    });
                    SaveEarnedStickers(earnedStickers);
                });
            }
        }, true);
    }

    /// <summary>
    /// For each earned sticker, adds 1 to the player's existing status, or creates a status with
    /// quantity 1 and records the id in GC.I().newStickers, then saves once at the end. A sticker
    /// that appears twice in the list creates its status on the first pass and is incremented on
    /// the second, so its id enters newStickers only once.
    /// </summary>
    public void SaveEarnedStickers(List<Sticker> earnedStickers)
    {
        foreach(var earnedSticker in earnedStickers)
        {
            var state = Singleton<PlayerController>.I.stickersStatus.Find(x => x.idSticker == earnedSticker.id);
            if (state != null)
            {
                state.quantity += 1;
            }
            else
            {
                var sticker = new PlayerController.StickerStatus();
                sticker.idSticker = earnedSticker.id;
                sticker.quantity = 1;
                Singleton<PlayerController>.I.stickersStatus.Add(sticker);
                GC.I().newStickers.Add(earnedSticker.id);
            }
        }
        GC.I().Save();
    }

    /// <summary>
    /// Closes an opening. Load rebuilds the stack from the already decremented quantities, the
    /// sheets and the prize button are refreshed, and the new-sticker id list is cleared only after
    /// that refresh.
    /// </summary>
    public void Done()
    {
        Load();
        Singleton<EazyTools.SoundManager.SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        foreach (var sheet in sheets)
        {
            sheet.Load();
        }
        FindObjectOfType<AlbumPrizeButtonContoller>().LoadWithSheet(null, true);
        GC.I().newStickers.Clear();
        // Cards are destroyed only after their container has faded out. The container's alpha is
        // then restored at once so that the next opening's cards are visible.
        stickerDefaultPositions.GetComponent<CanvasGroup>().DOFade(0f, 0.2f).OnComplete(delegate () {
            // Cards are found by the "StickerPrizeElement" tag, so the prefab must carry that tag.
            foreach (GameObject stickerPrizeElementObject in GameObject.FindGameObjectsWithTag("StickerPrizeElement"))
            {
                Destroy(stickerPrizeElementObject);
            }
            stickerDefaultPositions.GetComponent<CanvasGroup>().DOFade(1f, 0f);
                     
        });
        // The top pack's button comes back on only once the background has faded out and been
        // hidden.
        bg.DOFade(0f, 0.2f).OnComplete(delegate () {
            bg.gameObject.SetActive(false);
            stackOfStickersPacks[0].GetComponent<Button>().interactable = true;
        });
        
    }

    /// <summary>
    /// Instantiates the StickerPrizeElement prefab from Resources under stickerDefaultPositions.
    /// Passing false keeps the prefab's local layout rather than its world position.
    /// </summary>
    public StickerPrizeElementController GetStickerPrizeElement()
    {
        var stickerPrizeElementObject = Instantiate(Resources.Load("Prefabs/StickerPrizeElement")) as GameObject;
        stickerPrizeElementObject.transform.SetParent(this.stickerDefaultPositions.GetComponent<Transform>(), false);
        stickerPrizeElementObject.SetActive(true);
        return stickerPrizeElementObject.GetComponent<StickerPrizeElementController>();
    }

    public void AnimateStickerPrize(StickerPrizeElementController stickerPrizeElement, Vector3 targetPosition)
    {
        // Each card starts at the top pack's world position and moves to the target world position
        // over 0.6 seconds with an overshooting ease. The sound plays 0.1 seconds in.
        stickerPrizeElement.GetComponent<RectTransform>().position = stackOfStickersPacks[0].transform.position;
        stickerPrizeElement.transform.DOMove(targetPosition, 0.6f).SetEase(Ease.OutBack);
        DOVirtual.DelayedCall(0.1f, delegate () {
            Singleton<EazyTools.SoundManager.SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIPageSwitch);
        }, true);
    }
}
