/*
 * One diamonds pack button in the cash shop. Load shows the pack's amount and its store price, and
 * BuyDiamonds runs the purchase and plays a reward animation or shows an error popup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SoundManager = EazyTools.SoundManager;

public class DiamondsProductButtonController : MonoBehaviour {
    public DiamondsObject diamondsObject;
    public Text rewardLabel;
    public Text priceLabel;
    public Image diamondRewardIcon;

    public void Load(DiamondsObject diamondsObject) {
        this.gameObject.SetActive (true);

        this.diamondsObject = diamondsObject;
        // totalDiamonds is read through GetValue(), not used as a plain number.
        this.rewardLabel.text = this.diamondsObject.totalDiamonds.GetValue().ToString();

        if (EasyMobile.InAppPurchasing.IsInitialized())
            this.priceLabel.text = EasyMobile.InAppPurchasing.GetProductLocalizedData(diamondsObject.providerName).localizedPriceString;
        else
            this.priceLabel.text = "-";
    }

    public void BuyDiamonds() {
        // The product is fetched again by id from ProductController instead of using the stored
        // reference, and that fetched object is what gets bought and animated.
        DiamondsObject diamondsObject = (DiamondsObject)ProductController.I.GetProductObjectById(typeof(DiamondsObject), this.diamondsObject.id);
        CashTransactionsController.I.BuyDiamonds (diamondsObject, delegate {
            SoundManager.SoundManager.I.PlaySound (AudioController.I.sfxUIBuyItem);

            // The reward flies from this button's icon to the cash bar in the scene.
            FindObjectOfType<RewardAnimatorController>().AnimateReward (diamondsObject.totalDiamonds, this.diamondRewardIcon.transform.position,  FindObjectOfType<CashBarController> (), diamondRewardIcon);
            
        }, delegate {
            SoundManager.SoundManager.I.PlaySound (AudioController.I.sfxUIButtonClickFail);

            ModalPanel choice = ModalPanel.CreateI (ModalPanel.ModalPanelCreateOptions.Default);
            ModalPanelDetails details = new ModalPanelDetails () {
                title = GameObjectTranslator.i18n ("Popup.IAPError.Title"), question = GameObjectTranslator.i18n ("Popup.IAPError.Text")
            };
            details.button1Details = new EventButtonDetails () {
                buttonTitle = "OK"
            };
            choice.NewChoice (details);
        });
    }
}
