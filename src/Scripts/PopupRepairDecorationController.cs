/*
 * Repair popup for a decoration that shows its price and a localized name, and runs the caller's
 * callback once the decoration is bought. LoadWithProduct must be called on an existing instance
 * before BuyProduct, because it stores the decoration and the callback and then opens the panel.
 * If the direct purchase does not succeed, the popup subscribes to the purchase confirmation
 * event. A purchase finished elsewhere then completes the repair through OnConfirmPurchaseProduct.
 * HidePanel fades out and drops that subscription before destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using EazyTools.SoundManager;
using System;

public class PopupRepairDecorationController : GenericPanelController
{
    DecorationObject decorationObject;
    public Text priceLabel;
    public Image priceIcon;
    public Text descriptionlabel;

    UnityAction callback;

    public void LoadWithProduct(DecorationObject decorationObject, UnityAction callback)
    {
        this.decorationObject = decorationObject;
        this.callback = callback;

        // Price and icon come from this decoration. The description below uses the nameKey of the
        // default decoration of the same type in the player's current room, matched by the room's
        // name string.
        priceLabel.text = decorationObject.price.GetValue().ToString();
        priceIcon.sprite = decorationObject.price.GetSpriteIcon();

        //descripcion
        descriptionlabel.text = GameObjectTranslator.i18n(
       Singleton<ProductController>.
       I.
       productsDecoration.
       Find(
           x => x.locationRoom == Singleton<PlayerController>.I.status.currentRoom.ToString()
           &&
           x.type == this.decorationObject.type
           &&
           x.byDefault == true
       ).nameKey
    );

        OpenPanel();
    }

    public void BuyProduct()
    {
        // The NULL start value is always replaced by the result of BuyDecoration.
        PURCHASE_RESULT purchaseResult = PURCHASE_RESULT.NULL;

        purchaseResult = Singleton<CashTransactionsController>.I.BuyDecoration(decorationObject, true);

        if (purchaseResult == PURCHASE_RESULT.SUCCESS)
        {
            //sound fx
            Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIBuyItem);

            // While the tutorial is active, a successful repair moves it on to the item-repaired
            // step.
            if (TUT.IsActive())
                GC.I().currentTutorialStep = GameController.TUTORIAL_STEP.STEP_010_ITEM_REPAIRED;

            //release callback
            callback();

            //Desactivar
            HidePanel();
        }
        else
        {
            // Any result other than SUCCESS waits for CONFIRM_PURCHASE_ITEM, such as the one
            // raised by the insufficient-coins popup's ForceBuy after it buys with diamonds.
            Singleton<EventController>.I.StartListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchaseProduct);
        }

    }


    public override void HidePanel()
    {
        // The listener is removed and the object destroyed only when the 0.3 s fade ends.
        // currentLayer is cleared right away.
        gameObject.GetComponent<CanvasGroup>().DOFade(0.0f, .3f).OnComplete(()=>
        {
            //remover el listener
            Singleton<EventController>.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchaseProduct);
            Destroy(gameObject);
            return;
        });

        //remove last layer
        currentLayer = null;
    }

    /// <summary>
    /// The handler unsubscribes before calling the callback, so another confirmation event cannot
    /// run the callback a second time.
    /// </summary>
    protected virtual void OnConfirmPurchaseProduct()
    {
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIBuyItem);
        //desactivarEvent
        Singleton<EventController>.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchaseProduct);

        //release callback
        callback();


        //desactivar this popup
        HidePanel();
        return;
    }

}
