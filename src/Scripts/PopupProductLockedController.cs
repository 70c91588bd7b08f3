/*
 * Modal shown when a product is locked behind a player level, offering to unlock it at once for
 * diamonds. Load plays the lock sound, fills in the required level, the price and its icon, and
 * keeps the product for ForceBuy. ForceBuy works out the price again and sends the player to the
 * diamond section of the cash shop when they are short. Otherwise it grants the product by its
 * exact type, records an UNLOCK_PRODUCT transaction, plays the buy sound and raises the purchase
 * confirmation event before hiding.
 */
using UnityEngine;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine.UI;

public class PopupProductLockedController : GenericPanelController
{
    ProductObject productObject;
    public Text levelLabel;
    public Text priceLabel;
    public Image cashIcon;

    //crea el popup desde un producto
    public static void Load(ProductObject productObject, int level)
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/PopupProductLocked")) as GameObject;
        PopupProductLockedController popup = go.GetComponent<PopupProductLockedController>();

        go.transform.SetParent(GameObject.Find("ForcedModalCanvas").GetComponent<Transform>(), false);

        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUILevelLock);

        Price finalPrice = popup.GetFinalPrice(productObject.price);

        popup.productObject = productObject;
        popup.levelLabel.text = level.ToString();
        popup.priceLabel.text = finalPrice.GetValue().ToString();
        // The icon comes from the computed price, and that price holds only diamonds.
        popup.cashIcon.sprite = finalPrice.GetSpriteIcon();
        popup.gameObject.SetActive(true);

    }

    public void ForceBuy()
    {
        //validate donate diamonds

        if (GetFinalPrice(productObject.price).Diamonds > Singleton<PlayerController>.I.Diamonds)
        {
            // With too few diamonds the shop opens on its diamond section and the popup closes
            // without buying.
            Singleton<SceneLoader>.I.Load("CashShopScene",  "ShowDiamonds", "1");
            HidePanel();
            return;
        }

        //buy ProductObject
        if(productObject.GetType() == typeof(DecorationObject))
            Singleton<CashTransactionsController>.I.BuyDecoration((DecorationObject)productObject, true, true, false);

        // Exact type comparison: a subclass of any of these types matches no branch.
        if (productObject.GetType() == typeof(ClothesObject))
            Singleton<CashTransactionsController>.I.BuyClothes((ClothesObject)productObject, true, true, true);

        if (productObject.GetType() == typeof(FoodObject))
            Singleton<CashTransactionsController>.I.BuyFood((FoodObject)productObject, true, true);

        if (productObject.GetType() == typeof(PotionObject))
            Singleton<CashTransactionsController>.I.BuyPotion((PotionObject)productObject, true, true);

        // The charge comes from GetFinalPrice again instead of the label text. It gives the same
        // value because the product has not changed.
        Singleton<CashTransactionsController>.I.MakeBuyTransaction(TRANSACTION_TYPE.UNLOCK_PRODUCT, GetFinalPrice(productObject.price));
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIBuyItem);
        Singleton<EventController>.I.TriggerEvent(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM);

        HidePanel();
    }



    public Price GetFinalPrice(Price price)
    {
        Price finalPrice = new Price(0, 0);

        // Coin prices convert at 1 diamond plus 1 per 50 coins, using integer division. Diamond
        // prices double. Example: 120 coins gives 1 + 120/50 = 3 diamonds. A 5-diamond price gives
        // 10. A price with neither gives 0.
        if (price.Coins > 0) finalPrice.Diamonds = 1 + price.Coins / 50;
        else if (price.Diamonds > 0) finalPrice.Diamonds = price.Diamonds * 2;

        return finalPrice;
    }
}
