/*
 * Shows a popup for claiming the sticker packs earned by reaching a global trophies threshold.
 * Create loads the prefab and fills it from a PendingPrize: pack count, pack icon and the highest
 * threshold below the player's trophies. It then puts the popup on ModalCanvas and opens it.
 * ClaimReward asks the server to record the claim. On success it grants the packs locally, clears
 * pending prizes of that type and hides the popup. On error it re-enables the button and shows an
 * internet-required dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine.Events;

public class PopupGlobalTrophiesRewardController : GenericPanelController
{
    public Text stickersPacksAmount;
    public Image stickersPackIcon;
    public Button claimButton;
    public Text trophiesLabel;
    /// <summary>
    /// Number of packs granted locally once the server accepts the claim, copied from
    /// pendingPrize.stickersPackAmount.
    /// </summary>
    int amount;
    StickersPackObject stickerPack;
    PlayerController.PendingPrize pendingPrize;

    public static PopupGlobalTrophiesRewardController Create(PlayerController.PendingPrize pendingPrize) {
        // Instantiate and name the popup prefab to avoid adding (copy clone) when instantiated
        var modalInstance = Instantiate(Resources.Load("Prefabs/PopupGlobalTrophiesReward")) as GameObject;
        // We keep a reference to the script for its methods
        PopupGlobalTrophiesRewardController popupInstance = modalInstance.GetComponent<PopupGlobalTrophiesRewardController>();
        popupInstance.name = "PopupGlobalTrophiesRewardController";
        popupInstance.amount = pendingPrize.stickersPackAmount;
        popupInstance.stickersPacksAmount.text = pendingPrize.stickersPackAmount.ToString();
        // Relies on productsStickersPacks holding a pack with pendingPrize.stickersPackId, since
        // the next line reads its imageName.
        popupInstance.stickerPack = ProductController.I.productsStickersPacks.Find(x => x.id == pendingPrize.stickersPackId);
        popupInstance.stickersPackIcon.sprite = Resources.Load<Sprite>("Sprites/"   + "Album/" + popupInstance.stickerPack.imageName);
        popupInstance.pendingPrize = pendingPrize;
        // Sorting descending and then taking the first match gives the highest threshold strictly
        // below the player's trophies. For example, with thresholds 100, 200, 300 and 250
        // trophies, the order is 300, 200, 100 and 200 is shown.
        int reachedTrophies = MinigameDataController.I.globalTrophiesPrizes.OrderByDescending(x => x.reachedTrophies).ToList().Find(x => x.reachedTrophies < PlayerController.I.status.globalTrophies).reachedTrophies;
        popupInstance.trophiesLabel.text = reachedTrophies.ToString();
        // Passing false keeps the prefab's local layout under the canvas instead of its world
        // position.
        popupInstance.transform.SetParent(GameObject.Find("ModalCanvas").GetComponent<Transform>(), false);
        // We ask the "instance" to open
        popupInstance.OpenPanel();
        return popupInstance;
    }

    // Close/hide the panel when close button pressed
    public void ClaimReward() {
        // Disabled until the server answers so repeated taps send only one claim; only the error
        // path turns it back on.
        claimButton.interactable = false;
        ServerController.I.EarnGlobalTrophiesPrize(pendingPrize.id, (string result) => {
            for(int i = 0; i < amount; i++) {
                // Grants one pack per pass, amount passes in all, through the same call used for
                // bought packs.
                CashTransactionsController.I.BuyStickersPack(stickerPack, true, true);
            }
            SoundManager.I.PlaySound(AudioController.I.sfxUIEarnPrize); 
            // Removes every pending prize of type GLOBAL_TROPHIES_PRIZE, not only the one with
            // pendingPrize.id.
            PlayerController.I.pendingPrizes.RemoveAll(x => x.type == "GLOBAL_TROPHIES_PRIZE");
            // Hides the panel after a 0.1 second delay.
            DOVirtual.DelayedCall(.1f, () => {
                HidePanel();
            });
        }, (string error) => {
            // Lets the player retry once the dialog below is dismissed.
            claimButton.interactable = true;
            SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClickFail); 
            ModalPanel modalPanel = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
            ModalPanelDetails modalPanelDetails = new ModalPanelDetails {
                title = GameObjectTranslator.i18n("Popup.InternetRequired.Title"),
                question = GameObjectTranslator.i18n("Popup.InternetRequired.Text"),
                hideCloseButton = true,
                autoSFX = true,
            };
            modalPanelDetails.button1Details = new EventButtonDetails {
                buttonTitle = GameObjectTranslator.i18n("Word.Ok"),
            };
            modalPanel.NewChoice(modalPanelDetails);
        });
    }
}
