/*
 * Shows a popup that restores the player's energy in one of two ways: the energy potion with id 1,
 * or a rewarded video. Start shows either the buy button or the use button, depending on whether
 * the player holds an unused potion. It shows the video option only when an ad is ready. OpenPanel
 * stores the callback that every outcome reports to: true when energy was restored, false when the
 * video was not finished. A purchase either completes at once or waits for a CONFIRM_PURCHASE_ITEM
 * event, and OnConfirmPurchase and OnDisable both remove that listener.
 */
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Advertisements;    

public class PopupEnergyOptionsController : GenericPanelController {
	public Button buyEnergyDrinkButton;
	public Button useEnergyDrinkButton;
	public Text energyPotionPrice;
	public Text infoText;
	public GameObject videoContainer;
	/// <summary>
	/// Set only by OpenPanel, so OpenPanel must run before any button handler calls it.
	/// </summary>
	UnityAction<bool> onCloseCallback;

	void Start () {
		infoText.text = string.Format(GameObjectTranslator.i18n("Popup.EnergyOptions.Info"),
			PlayerController.I.Nick);
		energyPotionPrice.text = ProductController.I.GetPotionObjectById(1).price.GetValue().ToString();
		BoughtPotionObject boughtEnergyPotion = PlayerController.I.boughtPotions.Find(x => x.id == 1);
		// Find returns null when the potion was never bought, hence the null check before reading
		// currentQuantity.
		if(boughtEnergyPotion != null && boughtEnergyPotion.currentQuantity > 0) {// Player has already bought the potion, but not used yet. Tell him to use it
			buyEnergyDrinkButton.gameObject.SetActive(false);
			useEnergyDrinkButton.gameObject.SetActive(true);
		} else {
			buyEnergyDrinkButton.gameObject.SetActive(true);
			useEnergyDrinkButton.gameObject.SetActive(false);
		}

		// If rewarded video available
		if(AdsController.I.isVideoRewardAvailable()) {
			videoContainer.SetActive(true);
		} else {
			videoContainer.SetActive(false);
		}
	}

	public void OpenPanel(UnityAction<bool> onCloseCallback) {
		base.OpenPanel();
		this.onCloseCallback = onCloseCallback;
	}

	public void OnPurchaseEnergy() {
      	// A result of BOUGHT finishes at once; any other result subscribes OnConfirmPurchase so a
      	// later confirmation event completes the refill.
      	if (CashTransactionsController.I.BuyPotion(ProductController.I.productsPotions.Find(x => x.id == 1), true, false) == PURCHASE_RESULT.BOUGHT) {
			SoundManager.I.PlaySound(AudioController.I.sfxUIBuyItem);
			OnConfirmPurchase();
		} else {
			SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick); 
			EventController.I.StartListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchase);
		}
	}

	public void OnConfirmPurchase() {
		// Unsubscribing first stops a later confirmation event from refilling energy a second
		// time.
		EventController.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchase);
		PlayerController.I.status.Energy = PlayerController.MAX_STATUS_VALUE;
		onCloseCallback(true);
		// The potion just bought is consumed at once, so this relies on boughtPotions already
		// holding an entry with id 1.
		PlayerController.I.boughtPotions.Find(x => x.id == 1).currentQuantity--;
		GC.I().Save();
		HidePanel();
	}

	void OnDisable() {
		// Removes a pending purchase listener so a confirmation arriving after the panel is
		// disabled does not act on it.
		EventController.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchase);
	}

	public void OnUseEnergyPotion() {
      	// The use button is shown only when currentQuantity > 0, so the Find below finds an entry.
      	PlayerController.I.status.Energy = PlayerController.MAX_STATUS_VALUE;
		onCloseCallback(true);
		PlayerController.I.boughtPotions.Find(x => x.id == 1).currentQuantity--;
		GC.I().Save();
		HidePanel();
	}

	public void OnWatchVideoReward() {
		AdsController.I.ShowRewardedVideo(HandleRewardedVideoResult);
	}

    void HandleRewardedVideoResult(ShowResult result) {
        if(result == ShowResult.Finished) {
			// A finished video adds 2500 rather than filling to MAX_STATUS_VALUE; any other result
			// reports false.
			PlayerController.I.status.Energy += 2500;
			GC.I().Save();
			onCloseCallback(true);
		} else {
			onCloseCallback(false);
		}
		HidePanel();
    }
}
