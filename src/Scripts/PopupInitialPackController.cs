/*
 * Shows a time-limited starter pack offer. Unlike the other popups, it is a plain MonoBehaviour,
 * not a GenericPanelController. Create instantiates the prefab, shows the store's localized price
 * for starter_pack_s2 and attaches the popup to ForcedModalCanvas. Once per second it updates a
 * countdown to GC.I().initialPackDateTo. A purchase of IAP product 3 opens three reward popups in
 * turn, for Price(15000, 0), Price(0, 300) and three sticker packs. Each one starts from the close
 * callback of the one before it. After the last one, the popup fades out and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using EasyMobile;
using EazyTools.SoundManager;
using UnityEngine.Events;

public class PopupInitialPackController : MonoBehaviour {
    public Text timerValue;
    public Text price;
    public Button buyButton;

	void Start () {
        // Calls RefreshTimer by name at once and then every second for as long as the object
        // exists.
        InvokeRepeating("RefreshTimer", 0, 1);
    }

    public static PopupInitialPackController Create() {
        // Instantiate and name the popup prefab to avoid adding (copy clone) when instantiated
        var modalInstance = Instantiate(Resources.Load("Prefabs/_PopupInitialPack")) as GameObject;
        // We keep a reference to the script for its methods
        PopupInitialPackController popupInstance = modalInstance.GetComponent<PopupInitialPackController>();
        popupInstance.name = "PopupInitialPackController";
        // Shows "-" when in-app purchasing is not initialized instead of asking for product data.
        popupInstance.price.text = InAppPurchasing.IsInitialized() ? InAppPurchasing.GetProductLocalizedData("starter_pack_s2").localizedPriceString : "-";

        // Nothing opens the popup; it becomes visible as soon as it is parented to the canvas.
        popupInstance.transform.SetParent(GameObject.Find("ForcedModalCanvas").GetComponent<Transform>(), false);
        return popupInstance;
    }

    void RefreshTimer() {
        // Seconds left until initialPackDateTo, negative once that time has passed; the localized
        // Word.Expired text is given to SecondsToCountdown as well.
        double seconds = GC.I().initialPackDateTo.Subtract(DateTime.Now).TotalSeconds;
        Util.SecondsToCountdown(seconds, timerValue, GameObjectTranslator.i18n("Word.Expired"));
    }

    public void ReturnToMainMenu() {
        SceneLoader.I.Load("MainScene");
    }

    public void BuyInitialPack() {
        // The cast assumes product id 3 of type IAPObject is the starter pack.
        IAPObject initialPackObject = (IAPObject) ProductController.I.GetProductObjectById(typeof(IAPObject), 3);
        // Only the failure callback re-enables the button, so it stays disabled while the rewards
        // run after a successful purchase.
        buyButton.interactable = false;

        SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick); 
        CashTransactionsController.I.BuyIAP(initialPackObject, () => {
            // Purchased
            SoundManager.I.PlaySound(AudioController.I.sfxUIBuyItem);
            EarnCoins();
        }, () => {
            // On Fail
            buyButton.interactable = true;
            ModalPanel modalPanel = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
            ModalPanelDetails modalPanelDetails = new ModalPanelDetails {
                title = GameObjectTranslator.i18n("Popup.FailedPurchasingInitialPack.Title"),
                question = GameObjectTranslator.i18n("Popup.FailedPurchasingInitialPack.Text"),
            };
            modalPanelDetails.button1Details = new EventButtonDetails {
                buttonTitle = GameObjectTranslator.i18n("Word.Ok"),
                buttonColor = BUTTON_COLOR.GOLD,
            };
            modalPanel.NewChoice(modalPanelDetails);
        });
    }

    void EarnCoins() {
        // The next reward opens only when this popup closes, so the rewards appear one after
        // another instead of stacked.
        PopupRewardController.CreateWithReward(new Price(15000, 0), TRANSACTION_TYPE.INITIAL_PACK_REWARD, GameObjectTranslator.i18n("Popup.GeneralReward.Title"), () => {
            EarnDiamonds();
        });
    }

    void EarnDiamonds() {
        PopupRewardController.CreateWithReward(new Price(0, 300), TRANSACTION_TYPE.INITIAL_PACK_REWARD, GameObjectTranslator.i18n("Popup.GeneralReward.Title"), () => {
        // Waits 0.3 seconds before the next popup; passing true makes the delay ignore
        // Time.timeScale.
        DOVirtual.DelayedCall(.3f, () => {
            EarnStickersPacks();
        }, true);});
    }

    void EarnStickersPacks() {
        // Three packs of the StickersPackObject with id 3.
        PopupStickersPackRewardController.CreateWithReward((StickersPackObject) ProductController.I.GetProductObjectById(typeof(StickersPackObject), 3), 3, GameObjectTranslator.i18n("Popup.GeneralReward.Title"), () => {
        DOVirtual.DelayedCall(.3f, () => {
            Close();
        }, true);});
    }

    public void Close() {
        // Needs a CanvasGroup on the root object; its alpha fades to 0 over 0.2 seconds before the
        // object is destroyed.
        gameObject.GetComponent<CanvasGroup>().DOFade(0, .2f).OnComplete(() => {
            // Destroying the object also ends the repeating RefreshTimer call.
            DestroyObject(gameObject);
        });
    }
}
