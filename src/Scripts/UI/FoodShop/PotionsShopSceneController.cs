/*
 * Fills the potion shop's fixed rows with ProductController's potions in id order, hides unused
 * rows, and shows how many of each potion the player owns. Buying goes through
 * CashTransactionsController. An immediate purchase refreshes its row at once. Otherwise the row
 * is remembered and refreshed when a CONFIRM_PURCHASE_ITEM event arrives. The listener is removed
 * on confirmation and when the object is disabled.
 */
using System.Collections.Generic;
using System.Linq;
using EazyTools.SoundManager;
using UnityEngine;

public class PotionsShopSceneController : GenericSceneController
{
    public List<PotionElementController> potions;
    /// <summary>
    /// The last row whose purchase was not immediate. A later BuyPotion replaces it, so a
    /// confirmation refreshes only the latest row.
    /// </summary>
    private PotionElementController pendingPotion;

    void Start()
    {
        this.Load();
    }

    private void Load()
    {
        foreach (PotionElementController pec in this.potions)
        {
            // Every row is hidden first, so rows beyond the number of potions stay hidden.
            pec.gameObject.SetActive(false);
        }
        var cont = 0;

        foreach (PotionObject p in Singleton<ProductController>.I.productsPotions.OrderBy(x => x.id))
        {
            // cont indexes the rows directly, so there must be at least as many rows as potions.
            this.potions[cont].gameObject.SetActive(true);
            this.potions[cont].imageIcon.sprite = Resources.Load<Sprite>("Sprites/Shop/ProductObjects/ConsumableObjects/" + p.imageName);
            this.potions[cont].nameLabel.text = GameObjectTranslator.i18n(p.nameKey);
            this.potions[cont].description.text = GameObjectTranslator.i18n(p.descriptionKey);
            this.potions[cont].price.text = p.price.GetValue().ToString();
            this.potions[cont].priceIcon.sprite = p.price.GetSpriteIcon();
            this.potions[cont].potionObject = p;
            // ShowQuantity reads potionObject, which must be set on the line above.
            this.ShowQuantity(this.potions[cont]);
            cont++;
        }
    }

    private void ShowQuantity(PotionElementController potionElement)
    {
        BoughtPotionObject bought = Singleton<PlayerController>.I.boughtPotions.Find(x => x.id == potionElement.potionObject.id);
        // A potion with no bought entry shows x0.
        potionElement.quantity.text = "x" + (bought != null ? bought.currentQuantity : 0);
    }

    public override void GoBack()
    {
        Singleton<SceneLoader>.I.Load("MainScene", null, false, true, null);
    }

    public void BuyPotion(PotionElementController potionElement)
    {
        // Any result other than BOUGHT is treated as a purchase still waiting for confirmation.
        if (Singleton<CashTransactionsController>.I.BuyPotion(potionElement.potionObject, true, false) == PURCHASE_RESULT.BOUGHT)
        {
            Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIBuyItem);
            this.ShowQuantity(potionElement);
        }
        else
        {
            pendingPotion = potionElement;
            Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
            Singleton<EventController>.I.StartListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchase, true);
        }
    }

    public void OnConfirmPurchase()
    {
        Singleton<EventController>.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchase);
        // pendingPotion is not cleared here, so a later confirmation refreshes the same row again.
        if (pendingPotion != null)
        {
            this.ShowQuantity(pendingPotion);
        }
    }

    void OnDisable()
    {
        // Removes the listener so it does not outlive the scene.
        Singleton<EventController>.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchase);
    }
}
