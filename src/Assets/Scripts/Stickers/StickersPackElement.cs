/*
 * Fills one sticker pack row of the shop from a StickersPackObject. It shows the count of each
 * sticker rarity, the diamond price and the translated title, and a badge with how many of that
 * pack the player holds. Load is the only method, and the labels mean nothing until it has run.
 */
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
        // The price label shows the diamond part of the price only, even when the pack also costs
        // coins.
        this.labelPrice.text = stickersPackObject.price.Diamonds.ToString();
        this.labelTitle.text = GameObjectTranslator.i18n(stickersPackObject.nameKey);

        // Looks up the player's bought record by the pack id. Null means the pack was never
        // bought, so the badge is hidden.
        BoughtStickersPackObject boughtStickersPackObject = (BoughtStickersPackObject)ProductController.I.GetBoughtProductObjectById(typeof(BoughtStickersPackObject), stickersPackObject.id);
        if (boughtStickersPackObject != null)
        {
            this.badge.SetActive(true);
            // This is the quantity still held, not the total ever bought.
            this.quantityLabel.text = boughtStickersPackObject.currentQuantity.ToString();
        }
        else
        {
            this.badge.SetActive(false);
        }
    }
}
