/*
 * Fills a panel of sticker-pack elements from the product list and handles buying packs from it.
 * OpenPanel stores a callback that HidePanel invokes, so OpenPanel with a callback has to run
 * before the panel is hidden.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SoundManager = EazyTools.SoundManager;

public class UIPanelStickersPacksShop : GenericPanelController
{ 
    public UnityEngine.Events.UnityAction onCloseCallback;
    public List<StickersPackElement> stickersPacks = new List<StickersPackElement>();

    public void OpenPanel(UnityEngine.Events.UnityAction onCloseCallback)
    {
        base.OpenPanel();
        this.onCloseCallback = onCloseCallback;
        Refresh();
    }

    /// <summary>
    /// Products are matched to elements by position, so the element list must be at least as long
    /// as productsStickersPacks.
    /// </summary>
    private void Refresh()
    {
        int idx = 0;
        foreach (StickersPackObject stickersPackObject in ProductController.I.productsStickersPacks)
        {
            this.stickersPacks[idx].Load(stickersPackObject);
            idx++;
        }
    }

    public void BuyStickersPack(StickersPackElement stickersPackElement)
    {
        if (CashTransactionsController.I.BuyStickersPack (stickersPackElement.stickersPackObject, true) == PURCHASE_RESULT.OK)
        {
            SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIBuyItem);
            // The punch is skipped while the icon is already tweening, so rapid buys do not stack
            // scale effects. The purchase and the refresh still go ahead.
            if (!DOTween.IsTweening(stickersPackElement.stickersPackIcon.transform))
            {
                stickersPackElement.stickersPackIcon.GetComponent<RectTransform>().DOPunchScale (new Vector3 (0.18f, 0.18f, 0.18f), 0.2f, 7, 1);
            }    
            Refresh();
        }
        else
        {
            SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClickFail);
        }
    }

    public override void HidePanel()
    {
        base.HidePanel();

        this.onCloseCallback.Invoke ();
    }
}
