/*
 * Shows a popup that awards a clothing item. CreateWithReward loads the prefab, picks the prize
 * sprite from the item's id, stores the callback, parents the popup under ForcedModalCanvas, opens
 * it and plays a sound. ClaimReward passes the item to CashTransactionsController.BuyClothes.
 * After a 0.15 second delay it runs the callback and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using EazyTools.SoundManager;

public class PopupClotheRewardController : GenericPanelController
{
    public Image clotheImage;
    public Button claimButton;
    ClothesObject clothe;
    UnityAction callback;

    public static PopupClotheRewardController CreateWithReward(ClothesObject clothe, UnityAction callback) {
        // Instantiate and name the popup prefab to avoid adding (copy clone) when instantiated
        var modalInstance = Instantiate(Resources.Load("Prefabs/_PopupClotheReward")) as GameObject;
        // We keep a reference to the script for its methods
        PopupClotheRewardController popupInstance = modalInstance.GetComponent<PopupClotheRewardController>();
        popupInstance.name = "PopupClotheRewardController";
        popupInstance.clothe = clothe;
        // The sprite path is built from the id, so id 12 loads
        // "Sprites/Album/Prizes/albumPrize12". Id 30 gets a leading underscore instead, as in
        // "_albumPrize30".
        if(clothe.id != 30) {
            popupInstance.clotheImage.sprite = Resources.Load<Sprite>("Sprites/"   + "Album/Prizes/albumPrize" + clothe.id);
        } else {
            popupInstance.clotheImage.sprite = Resources.Load<Sprite>("Sprites/"   + "Album/Prizes/_albumPrize" + clothe.id);
        }
        popupInstance.callback = callback;
        popupInstance.transform.SetParent(GameObject.Find("ForcedModalCanvas").GetComponent<Transform>(), false);
        popupInstance.OpenPanel();
        SoundManager.I.PlaySound(AudioController.I.sfxUIPopupPrizeShow);
        return popupInstance;
    }

    // Close/hide the panel when close button pressed
    public void ClaimReward() {
        // Disabling the button blocks a second claim while the delayed call is still pending.
        claimButton.interactable = false;
        SoundManager.I.PlaySound(AudioController.I.sfxUIEarnPrize); 
        CashTransactionsController.I.BuyClothes(clothe, true, true);
        // The callback is invoked without a null check, so CreateWithReward must receive a
        // non-null one. It runs before the panel starts hiding.
        DOVirtual.DelayedCall(.15f, () => {
            callback();
            HidePanel();
         });
    }
}
