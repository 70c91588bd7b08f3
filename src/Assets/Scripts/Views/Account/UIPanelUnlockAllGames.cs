/*
 * Offers an in-app purchase in a panel with a pulsing glow and the store's localized price, and
 * runs the purchase through CashTransactionsController. OpenPanel stores the callback that the
 * success dialog's Ok button later invokes, so the panel should be opened through it before
 * PurchaseIAP runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EazyTools.SoundManager;

public class UIPanelUnlockAllGames : GenericPanelController
{
	public Text labelPrice;
	public Image glowBg;

	public UnityEngine.Events.UnityAction onPurchaseOk;

	void Start ()
	{
		// SetLoops(-1, Yoyo) repeats forever, fading to alpha 0.5 over 0.7 s and back again.
		glowBg.DOFade (0.5f, 0.7f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.InOutQuad);

		IAPObject iap = (IAPObject) Singleton<ProductController>.I.GetProductObjectById (typeof(IAPObject), 2);
		string productName = iap.providerName;
		// Until the store is initialized no localized price can be read, so the label shows "-"
		// instead.
		if (EasyMobile.InAppPurchasing.IsInitialized ())
			labelPrice.text = EasyMobile.InAppPurchasing.GetProductLocalizedData (productName).localizedPriceString;
		else
			labelPrice.text = "-";
	}

	public void OpenPanel(UnityEngine.Events.UnityAction callback){
		base.OpenPanel ();
		onPurchaseOk = callback;
	}

	public void PurchaseIAP ()
	{
		// The product is looked up again here with the same id as in Start and handed to BuyIAP
		// along with a success and a failure callback.
		IAPObject productObject = (IAPObject)Singleton<ProductController>.I.GetProductObjectById (typeof(IAPObject), 2);
		Singleton<CashTransactionsController>.I.BuyIAP (
			productObject,
			() => { // success
				Singleton<SoundManager>.I.PlaySound (Singleton<AudioController>.I.sfxUIEarnPrize);

				ModalPanel modal = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
				ModalPanelDetails md = new ModalPanelDetails
				{
					title = GameObjectTranslator.i18n("Popup.MinigamesUnlocked.Title"),
					question = GameObjectTranslator.i18n("Popup.MinigamesUnlocked.Text"),
					hideCloseButton = true
				};

				
				md.button1Details = new EventButtonDetails
				{
					buttonTitle = GameObjectTranslator.i18n("Word.Ok"),
					action = () => { 
						// The callback runs only when the player confirms the dialog, not as soon
						// as the purchase succeeds.
						onPurchaseOk.Invoke();
					}
				};
				modal.NewChoice(md);
				
				// On success the panel hides at once, while on failure it stays open until the
				// player presses Ok.
				HidePanel ();
			},
			() => { // failure
				ModalPanel modal = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
				ModalPanelDetails md = new ModalPanelDetails
				{
					title = GameObjectTranslator.i18n("Popup.FailedPurchasingUnlockAllGames.Title"),
					question = GameObjectTranslator.i18n("Popup.FailedPurchasingUnlockAllGames.Text"),
					hideCloseButton = true
				};


				md.button1Details = new EventButtonDetails
				{
					buttonTitle = GameObjectTranslator.i18n("Word.Ok"),
					action = () => { 
						HidePanel ();
					}
				};
				modal.NewChoice(md);

			}
		);
	}


}
