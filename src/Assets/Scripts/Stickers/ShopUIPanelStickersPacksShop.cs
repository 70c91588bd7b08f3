using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SoundManager = EazyTools.SoundManager;

public class StickersPackElement : MonoBehaviour
{
    public Text commonQuantity;
    public Text specialQuantity;
    public Text uniqueQuantity;
    public Text labelPrice;
    public Text labelTitle;
    public StickersPackObject stickersPackObject;
    public Text quantityLabel;
    public GameObject badge;
    public Image stickersPackIcon;

    public void Load(StickersPackObject stickersPackObject)
    {
        this.stickersPackObject = stickersPackObject;
        this.commonQuantity.text = "X" + stickersPackObject.commonAmount;
        this.specialQuantity.text = "X" + stickersPackObject.specialAmount;
        this.uniqueQuantity.text = "X" + stickersPackObject.uniqueAmount;
        this.labelPrice.text = stickersPackObject.price.Diamonds.ToString();
        this.labelTitle.text = GameObjectTranslator.i18n(stickersPackObject.nameKey);

        BoughtStickersPackObject boughtStickersPackObject = (BoughtStickersPackObject)ProductController.I.GetBoughtProductObjectById(typeof(BoughtStickersPackObject), stickersPackObject.id);
        if (boughtStickersPackObject != null)
        {
            this.badge.SetActive(true);
            this.quantityLabel.text = boughtStickersPackObject.currentQuantity.ToString();
        }
        else
        {
            this.badge.SetActive(false);
        }
    }
}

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
