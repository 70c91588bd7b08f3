/*
 * This class is where the player's coins, diamonds and bought items change. In-game purchases go
 * through Pay, which checks level and balance, may open a locked or insufficient-coins popup, and
 * records a negative transaction. Consumables then gain one unit in their bought list, while owned
 * items are charged only while no record exists. In this class every balance change goes through
 * AddTransaction. Real-money purchases hook handlers onto EasyMobile's InAppPurchasing events and
 * unhook them when the purchase completes or fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using EasyMobile;

public class CashTransactionsController : Singleton<CashTransactionsController>
{
    /// <summary>
    /// These fields hold the state of the store purchase in flight. BuyInStore sets them, and
    /// StopStorePurchase clears them before any callback runs.
    /// </summary>
    ProductObject storeProduct;
    UnityAction onStorePurchased;
    UnityAction onStoreFailed;

    public PURCHASE_RESULT BuyFood(FoodObject food, bool openPopups, bool free)
    {
        // Owning the all-food unlock sets the requirement to 0, so Pay's level check passes for
        // any non-negative player level.
        int levelRequired = Singleton<PlayerController>.I.allFoodUnlocked ? 0 : food.levelRequired;
        return BuyConsumable(Singleton<PlayerController>.I.boughtFood, food, levelRequired, openPopups, free);
    }

    public PURCHASE_RESULT BuyPotion(PotionObject potion, bool openPopups, bool free)
    {
        return BuyConsumable(Singleton<PlayerController>.I.boughtPotions, potion, 0, openPopups, free);
    }

    public PURCHASE_RESULT BuyStickersPack(StickersPackObject stickersPack, bool openPopups, bool free = false)
    {
        return BuyConsumable(Singleton<PlayerController>.I.boughtStickersPacks, stickersPack, 0, openPopups, free);
    }

    public PURCHASE_RESULT BuyDecoration(DecorationObject decoration, bool openPopups, bool free = false, bool equip = false)
    {
        // This is null when the item is not owned and Pay refused. An owned item is returned again
        // without any charge.
        BoughtDecorationObject bought = BuyOwned(Singleton<PlayerController>.I.boughtDecoration, decoration, decoration.levelRequired, openPopups, free);
        // NULL covers both a locked level and too little cash, so the caller cannot tell the two
        // apart.
        if (bought == null) return PURCHASE_RESULT.NULL;
        // A default decoration is equipped on purchase even without equip. Save runs on every
        // successful call, including when the item was already owned.
        if (equip || decoration.byDefault) bought.Equip();
        GC.I().Save();
        return PURCHASE_RESULT.OK;
    }

    public PURCHASE_RESULT BuyClothes(ClothesObject clothes, bool openPopups, bool free = false, bool equip = false)
    {
        BoughtClothesObject bought = BuyOwned(Singleton<PlayerController>.I.boughtClothes, clothes, clothes.levelRequired, openPopups, free);
        if (bought == null) return PURCHASE_RESULT.NULL;
        if (equip) bought.Equip();
        GC.I().Save();
        return PURCHASE_RESULT.OK;
    }

    //pay diamonds, get coins
    public PURCHASE_RESULT BuyCoins(CoinsObject coinsObject)
    {
        // Coins for diamonds needs a connection. The popup opens here, and NO_INTERNET_CONNECTION
        // lets the caller skip its own popup.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ModalPanel modalPanel = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
            ModalPanelDetails modalPanelDetails = new ModalPanelDetails
            {
                title = GameObjectTranslator.i18n("Popup.InternetRequired.Title"),
                question = GameObjectTranslator.i18n("Popup.InternetRequired.Text")
            };
            modalPanelDetails.button1Details = new EventButtonDetails { buttonTitle = GameObjectTranslator.i18n("Word.Ok") };
            modalPanel.NewChoice(modalPanelDetails);
            return PURCHASE_RESULT.NO_INTERNET_CONNECTION;
        }
        // Only diamonds are checked here: there is no level check and no popup.
        if (coinsObject.price.Diamonds > Singleton<PlayerController>.I.Diamonds) return PURCHASE_RESULT.NULL;

        // The buy is logged in the coins list and, separately, in the cash log. One transaction
        // both adds the reward and subtracts the price; for example, 1000 coins for 10 diamonds
        // records +1000 coins and -10 diamonds.
        Singleton<PlayerController>.I.boughtCoins.Add(new BoughtCoinsObject { id = coinsObject.id, boughtDate = DateTime.Now });
        AddTransaction(TRANSACTION_TYPE.BUY_COINS, coinsObject.rewardCoins.Coins, -coinsObject.price.Diamonds);
        GC.I().Save();
        return PURCHASE_RESULT.OK;
    }

    //real money, through the store
    public void BuyDiamonds(DiamondsObject diamondsObject, UnityAction onPurchased, UnityAction onFailed)
    {
        BuyInStore(diamondsObject, diamondsObject.providerName, onPurchased, onFailed);
    }

    public void BuyIAP(IAPObject iapObject, UnityAction onPurchased, UnityAction onFailed)
    {
        BuyInStore(iapObject, iapObject.providerName, onPurchased, onFailed);
    }

    public void MakeBuyTransaction(TRANSACTION_TYPE type, Price price)
    {
        // The price is charged without a balance check, so the caller must make sure it is
        // covered.
        AddTransaction(type, -price.Coins, -price.Diamonds);
        GC.I().Save();
    }

    public void MakePossitiveTransaction(TRANSACTION_TYPE type, Price price)
    {
        //subscribers earn x2 in minigames
        int multiplier = type == TRANSACTION_TYPE.MINIGAME_REWARD && Singleton<PlayerController>.I.subscribed ? 2 : 1;
        // For example, a subscriber's minigame reward of 50 coins and 2 diamonds adds 100 and 4.
        // Other types and non-subscribers get the price as it is.
        AddTransaction(type, price.Coins * multiplier, price.Diamonds * multiplier);
        GC.I().Save();
    }

    //checks level and cash; opens the popups that let the player finish the purchase with diamonds
    bool Pay(ProductObject product, int levelRequired, bool openPopups, bool free)
    {
        // Free skips the level check, the cash check and the transaction entirely.
        if (free) return true;

        if (levelRequired > Singleton<PlayerController>.I.Level)
        {
            if (openPopups) PopupProductLockedController.Load(product, levelRequired);
            return false;
        }
        // Both parts of the price must be covered; a mixed price fails if either coins or diamonds
        // fall short.
        if (product.price.Coins > Singleton<PlayerController>.I.Coins || product.price.Diamonds > Singleton<PlayerController>.I.Diamonds)
        {
            // The popup opens only when the price has coins, so a shortfall on a diamond-only
            // price returns false with no popup.
            if (openPopups && product.price.Coins > 0) PopupInsuficientsCoinsController.Load(product);
            return false;
        }
        // Pay records the charge but does not save; its callers save after updating the bought
        // list.
        AddTransaction(TRANSACTION_TYPE.BUY_PRODUCT, -product.price.Coins, -product.price.Diamonds);
        return true;
    }

    PURCHASE_RESULT BuyConsumable<T>(List<T> boughtList, ProductObject product, int levelRequired, bool openPopups, bool free) where T : BoughtConsumableObject, new()
    {
        if (!Pay(product, levelRequired, openPopups, free)) return PURCHASE_RESULT.NULL;

        T bought = FindOrAdd(boughtList, product.id);
        // currentQuantity counts the units held and cumulativeQuantity counts all ever bought.
        // Clearing exportedToServer marks the record as not yet exported.
        bought.currentQuantity++;
        bought.cumulativeQuantity++;
        bought.exportedToServer = false;
        GC.I().Save();
        return PURCHASE_RESULT.OK;
    }

    T BuyOwned<T>(List<T> boughtList, ProductObject product, int levelRequired, bool openPopups, bool free) where T : BoughtProductObject, new()
    {
        // Pay runs only when no record with this id exists, so an owned item is never charged
        // again and its level is not rechecked.
        if (boughtList.Find(x => x.id == product.id) == null && !Pay(product, levelRequired, openPopups, free)) return null;
        return FindOrAdd(boughtList, product.id);
    }

    /// <summary>
    /// Returns the record for the id. If none exists, it creates one stamped with the current time
    /// and appends it, so repeated calls with the same id share one record.
    /// </summary>
    T FindOrAdd<T>(List<T> boughtList, int id) where T : BoughtProductObject, new()
    {
        T bought = boughtList.Find(x => x.id == id);
        if (bought == null)
        {
            bought = new T { id = id, boughtDate = DateTime.Now };
            boughtList.Add(bought);
        }
        return bought;
    }

    /// <summary>
    /// Amounts are signed: negative spends and positive earns. The log entry is appended first,
    /// then the totals change, and exportedToServer keeps its default of false.
    /// </summary>
    void AddTransaction(TRANSACTION_TYPE type, int coins, int diamonds)
    {
        Singleton<PlayerController>.I.cashTransactions.Add(new CashTransaction { type = type, coinsAmount = coins, diamondsAmount = diamonds, transactionDate = DateTime.Now });
        Singleton<PlayerController>.I.Coins += coins;
        Singleton<PlayerController>.I.Diamonds += diamonds;
    }

    /// <summary>
    /// The handlers are added on each call and are removed only by StopStorePurchase once the
    /// purchase ends.
    /// </summary>
    void BuyInStore(ProductObject product, string productName, UnityAction onPurchased, UnityAction onFailed)
    {
        storeProduct = product;
        onStorePurchased = onPurchased;
        onStoreFailed = onFailed;
        InAppPurchasing.PurchaseCompleted += OnPurchaseCompleted;
        InAppPurchasing.PurchaseFailed += OnPurchaseFailed;
        // The store is given the provider name, not the product id.
        InAppPurchasing.Purchase(productName);
    }

    void OnPurchaseCompleted(IAPProduct product)
    {
        // The product and callback are copied first, because StopStorePurchase clears the fields
        // and unhooks the handlers.
        ProductObject bought = storeProduct;
        UnityAction callback = onStorePurchased;
        StopStorePurchase();

        // Diamond packs add diamonds through a transaction. Anything else is treated as an IAP
        // whose id is read as an IAP_OBJECTS value to set the matching unlock flag.
        if (bought is DiamondsObject)
        {
            Singleton<PlayerController>.I.boughtDiamonds.Add(new BoughtDiamondsObject { id = bought.id, boughtDate = DateTime.Now });
            AddTransaction(TRANSACTION_TYPE.BUY_DIAMONDS, 0, ((DiamondsObject)bought).totalDiamonds.Diamonds);
        }
        else
        {
            // FindOrAdd keeps a single record even if the same IAP is bought again.
            FindOrAdd(Singleton<PlayerController>.I.boughtIAP, bought.id);
            switch ((IAPObject.IAP_OBJECTS)bought.id)
            {
                case IAPObject.IAP_OBJECTS.ALL_FOOD:
                    Singleton<PlayerController>.I.allFoodUnlocked = true;
                    break;
                case IAPObject.IAP_OBJECTS.UNLOCK_ALL_GAMES:
                    Singleton<PlayerController>.I.allMinigamesUnlocked = true;
                    break;
                case IAPObject.IAP_OBJECTS.SUBSCRIPTION:
                    Singleton<PlayerController>.I.subscribed = true;
                    break;
            }
        }
        GC.I().Save();
        // The callback runs after saving, so the new state is already stored when it runs.
        if (callback != null) callback();
    }

    void OnPurchaseFailed(IAPProduct product, string failureReason)
    {
        // The player's data is not changed here; the handlers are dropped and then the failure
        // callback runs.
        Debug.Log("Purchase failed: " + failureReason);
        UnityAction callback = onStoreFailed;
        StopStorePurchase();
        if (callback != null) callback();
    }

    void StopStorePurchase()
    {
        InAppPurchasing.PurchaseCompleted -= OnPurchaseCompleted;
        InAppPurchasing.PurchaseFailed -= OnPurchaseFailed;
        storeProduct = null;
        onStorePurchased = null;
        onStoreFailed = null;
    }
}
