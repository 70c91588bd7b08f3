/*
 * Shows a modal that lets the player pay diamonds for the coins they are missing on a product.
 * Load creates the prefab under ForcedModalCanvas, fills the diamond cost from GetFinalPrice and
 * keeps the product, so Load has to run before ForceBuy. ForceBuy sends the player to the cash
 * shop when diamonds fall short. Otherwise it grants the product by its concrete type, records a
 * coins-for-diamonds transaction, plays the buy sound, raises the purchase confirmation event and
 * closes.
 */
using UnityEngine;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine.UI;

public class PopupInsuficientsCoinsController : GenericPanelController
{
    ProductObject productObject;
    public Text priceLabel;

    public static void Load(ProductObject productObject)
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/PopupInsuficientsCoins")) as GameObject;
        PopupInsuficientsCoinsController popup = go.GetComponent<PopupInsuficientsCoinsController>();


        go.transform.SetParent(GameObject.Find("ForcedModalCanvas").GetComponent<Transform>(), false);

        Price finalPrice = popup.GetFinalPrice(productObject.price);
        popup.priceLabel.text = finalPrice.GetValue().ToString();
        popup.productObject = productObject;
        popup.gameObject.SetActive(true);

    }

    public void ForceBuy()
    {
        //validate donate diamonds
        if (GetFinalPrice(productObject.price).Diamonds > Singleton<PlayerController>.I.Diamonds)
        {
            // With too few diamonds the popup opens the cash shop scene, closes without buying
            // anything, and returns.
            Singleton<SceneLoader>.I.Load("CashShopScene", "ShowCoins", "1");
            HidePanel();
            return;
        }

        //add product
        if (productObject.GetType() == typeof(DecorationObject))
            Singleton<CashTransactionsController>.I.BuyDecoration((DecorationObject)productObject,  true, true, false);

        // These branches compare exact runtime types, so a subclass of any listed type matches
        // none of them.
        if (productObject.GetType() == typeof(ClothesObject))
            Singleton<CashTransactionsController>.I.BuyClothes((ClothesObject)productObject, true, true, true);

        if (productObject.GetType() == typeof(FoodObject))
            Singleton<CashTransactionsController>.I.BuyFood((FoodObject)productObject, true, true);

        if (productObject.GetType() == typeof(PotionObject))
            Singleton<CashTransactionsController>.I.BuyPotion((PotionObject)productObject, true, true);

        //make transaction
        Singleton<CashTransactionsController>.I.MakeBuyTransaction(TRANSACTION_TYPE.PAY_COINS_WITH_DIAMONDS, GetFinalPrice(productObject.price));

        //sound and event
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIBuyItem);
        // Other popups can listen for this event, such as the repair popup waiting on an earlier
        // failed purchase.
        Singleton<EventController>.I.TriggerEvent(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM);

        HidePanel();
    }

    public Price GetFinalPrice(Price price)
    {
        Price finalPrice = new Price(0, 0);
        // The diamond cost is the coin shortfall divided by 100 with integer division, clamped to
        // 1..9999. Example: a 450-coin price with 100 coins held gives (450-100)/100 = 3 diamonds.
        // A 50-coin shortfall gives 0, which is raised to 1. A product priced with no coins keeps
        // 0 diamonds.
        if (price.Coins > 0) finalPrice.Diamonds = Mathf.Clamp((price.Coins - Singleton<PlayerController>.I.Coins) / 100, 1, 9999);
        return finalPrice;
    }
}
