/*
 * Fills the coins and diamonds buttons of the cash shop. If the store is not initialized and the
 * device is online, it starts initialization and polls it. Until the store is ready, every price
 * shows "-". The buttons are loaded again once initialization succeeds. If the device goes
 * offline, or about ten seconds pass without success, a popup sends the player back to the main
 * scene.
 */
using System.Linq;
using EasyMobile;
using I2.Loc;
using UnityEngine;

public class CashShopSceneController: GenericSceneController 
{
    public DiamondsProductButtonController[] diamondsProductButtonControllers;
    public CoinsProductButtonController[] coinsProductButtonControllers;
    private int checks;

    private void Start()
    {
        // Loading happens straight away, so the buttons appear even while initialization is still
        // pending.
        this.LoadCashPanel();

        if (InAppPurchasing.IsInitialized() == false && Application.internetReachability != NetworkReachability.NotReachable)
        {
            InAppPurchasing.InitializePurchasing();
            LockWhileLoadController.Show(0, 1);
            // The first check runs after 0.5 s and then every 0.5 s. The loading lock stays up
            // until CheckIAPs hides it.
            this.InvokeRepeating("CheckIAPs", 0.5f, 0.5f);
        }
    }

    private void CheckIAPs()
    {
        if (InAppPurchasing.IsInitialized() == true && Application.internetReachability != NetworkReachability.NotReachable)
        {
            this.CancelInvoke();
            this.LoadCashPanel();
            LockWhileLoadController.Hide();
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable || ++this.checks >= 20) // or the store has not started in 10 s
        {
            this.CancelInvoke();
            LockWhileLoadController.Hide();

            ModalPanel choice = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
            ModalPanelDetails details = new ModalPanelDetails()
            {
                title = GameObjectTranslator.i18n("Popup.InternetRequired.Title"),
                question = GameObjectTranslator.i18n("Popup.InternetRequired.Text"),
                hideCloseButton = true,
                autoSFX = true
            };

            details.button1Details = new EventButtonDetails()
            {
                buttonTitle = GameObjectTranslator.i18n("Word.Ok"),
                action = delegate
                {
                    this.GoBack();
                }
            };

            choice.NewChoice(details);
        }
    }

    /// <summary>
    /// Products are sorted by id, so each button keeps the same product from one load to the next.
    /// Each array must have at least as many entries as there are products of its kind.
    /// </summary>
    private void LoadCashPanel () {
        int idx = 0;
        foreach (CoinsObject coinsObject in ProductController.I.productsCoins.OrderBy (x => x.id).ToList()) {
            this.coinsProductButtonControllers[idx].Load(coinsObject);

            idx++;
        }

        idx = 0;
        foreach (DiamondsObject diamondsObject in ProductController.I.productsDiamonds.OrderBy (x => x.id).ToList()) {
            this.diamondsProductButtonControllers[idx].Load(diamondsObject);

            idx++;
        }
    }

    public override void GoBack () {
        SceneLoader.I.Load("MainScene");
    }
}
