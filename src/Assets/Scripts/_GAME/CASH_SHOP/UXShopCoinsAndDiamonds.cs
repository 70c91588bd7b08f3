using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SoundManager = EazyTools.SoundManager;

public class CoinsProductButtonController : MonoBehaviour {
    public CoinsObject coinsObject;
    public Text rewardLabel;
    public Text priceLabel;
    public GameObject coinIcon;

    public void Load(CoinsObject coinsObject) {
        this.gameObject.SetActive (true);

        this.coinsObject = coinsObject;
        this.rewardLabel.text = this.coinsObject.rewardCoins.Coins.ToString();
        this.priceLabel.text = this.coinsObject.price.Diamonds.ToString();
    }

    public void BuyCoins() {
        CoinsObject coinsObject = (CoinsObject)ProductController.I.GetProductObjectById(typeof(CoinsObject), this.coinsObject.id);
        PURCHASE_RESULT result = CashTransactionsController.I.BuyCoins (coinsObject);
        if (result == PURCHASE_RESULT.OK) {
            SoundManager.SoundManager.I.PlaySound (AudioController.I.sfxUIBuyItem);

            FindObjectOfType<RewardAnimatorController>().AnimateReward (this.coinsObject.rewardCoins, this.coinIcon.transform.position,  FindObjectOfType<CashBarController> (), this.coinIcon.GetComponent<Image> ());
        } else if (result != PURCHASE_RESULT.NO_INTERNET_CONNECTION) {
            SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClickFail);

            ModalPanel choice = ModalPanel.CreateI (ModalPanel.ModalPanelCreateOptions.Default);
            ModalPanelDetails details = new ModalPanelDetails () {
                title = GameObjectTranslator.i18n ("Popup.BuyCoinsError.Title"), question = GameObjectTranslator.i18n ("Popup.BuyCoinsError.Text")
            };
            details.button1Details = new EventButtonDetails () {
                buttonTitle = "OK"
            };
            choice.NewChoice (details);
        }
    }
}

public class DiamondsProductButtonController : MonoBehaviour {
    public DiamondsObject diamondsObject;
    public Text rewardLabel;
    public Text priceLabel;
    public Image diamondRewardIcon;

    public void Load(DiamondsObject diamondsObject) {
        this.gameObject.SetActive (true);

        this.diamondsObject = diamondsObject;
        this.rewardLabel.text = this.diamondsObject.totalDiamonds.GetValue().ToString();

        if (EasyMobile.InAppPurchasing.IsInitialized())
            this.priceLabel.text = EasyMobile.InAppPurchasing.GetProductLocalizedData(diamondsObject.providerName).localizedPriceString;
        else
            this.priceLabel.text = "-";
    }

    public void BuyDiamonds() {
        DiamondsObject diamondsObject = (DiamondsObject)ProductController.I.GetProductObjectById(typeof(DiamondsObject), this.diamondsObject.id);
        CashTransactionsController.I.BuyDiamonds (diamondsObject, delegate {
            SoundManager.SoundManager.I.PlaySound (AudioController.I.sfxUIBuyItem);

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
