/*
 * Drives one shop button that trades diamonds for coins. Load shows the button and fills its
 * reward and price labels. BuyCoins passes the product to CashTransactionsController; on success
 * it plays the buy sound and animates the reward from the coin icon toward the cash bar. On any
 * other failure except no connection it plays the fail sound and opens an error popup; BuyCoins
 * opens its own popup when there is no connection.
 */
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
        // The object is fetched again by the stored id, so the price that gets checked is the
        // product controller's copy. The animation still uses the stored object's reward.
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
