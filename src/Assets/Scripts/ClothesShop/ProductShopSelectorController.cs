/*
 * Shows one product at a time from currentProducts, with currIdx pointing at it. Load fills the
 * list through the virtual LoadProducts, which here holds only the given product, and starts at
 * that product. LoadCurrentElement checks ProductController for a bought record to decide which of
 * the buy, equip and unequip buttons appear, and marks the product as seen. Equip and Unequip are
 * empty virtual methods here, as LoadProducts and LoadProduct are virtual too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SoundManager = EazyTools.SoundManager;

// Browses a list of products: tries them, buys them (or waits for the popup that confirms it), equips and unequips.
public class ProductShopSelectorController : MonoBehaviour
{
    public Text nameLabel;
    public Text priceLabel;
    public Image priceIcon;
    public Button buttonBuy;
    public Button buttonEquip;
    public Button buttonUnequip;

    /// <summary>
    /// Products the selector pages through; currIdx indexes into it.
    /// </summary>
    protected List<ProductObject> currentProducts = new List<ProductObject>();
    protected int currIdx;

    public void Load(ProductObject product)
    {
        this.LoadProducts(product);
        // IndexOf returns -1 when the list lacks the product; Max turns that into 0, the first
        // item.
        this.currIdx = Mathf.Max(0, this.currentProducts.IndexOf(product));
        this.LoadProduct();
        this.LoadCurrentElement();
    }

    public void NextElement()
    {
        this.MoveElement(1);
    }

    public void PreviousElement()
    {
        this.MoveElement(-1);
    }

    private void MoveElement(int step)
    {
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIPageSwitch);
        // Adding Count before the modulo keeps the index non-negative going backwards: with 5
        // products, index 0 and step -1 gives (0 - 1 + 5) % 5 = 4.
        this.currIdx = (this.currIdx + step + this.currentProducts.Count) % this.currentProducts.Count;
        this.LoadProduct();
        this.LoadCurrentElement();
    }

    protected virtual void LoadProducts(ProductObject productObject)
    {
        this.currentProducts = new List<ProductObject> { productObject };
    }

    protected virtual ProductObject LoadProduct()
    {
        return this.currentProducts[this.currIdx];
    }

    public virtual void LoadCurrentElement(bool onlyRefresh = false)
    {
        ProductObject product = this.currentProducts[this.currIdx];
        // Only an exact DecorationObject counts as decoration; every other product takes the
        // clothes path and its casts.
        bool isDecoration = product.GetType() == typeof(DecorationObject);
        BoughtProductObject bought = ProductController.I.GetBoughtProductObjectById(isDecoration ? typeof(BoughtDecorationObject) : typeof(BoughtClothesObject), product.id);
        // With no bought record the product counts as not equipped.
        bool equipped = bought != null && (isDecoration ? ((BoughtDecorationObject)bought).equipped : ((BoughtClothesObject)bought).equipped);
        bool byDefault = isDecoration ? ((DecorationObject)product).byDefault : ((ClothesObject)product).byDefault;
        List<int> newProducts = isDecoration ? GC.I().newDecorations : GC.I().newClothes;
        List<int> checkedProducts = isDecoration ? PlayerController.I.newProductsDecorationChecked : PlayerController.I.newProductsClothesChecked;

        // With onlyRefresh set, labels and seen-marking are skipped and only the buttons update,
        // as after a purchase.
        if (!onlyRefresh)
        {
            this.nameLabel.text = GameObjectTranslator.i18n(product.nameKey);
            this.priceLabel.text = product.price.GetValue().ToString();
            this.priceIcon.sprite = product.price.GetSpriteIcon();
            // Viewing removes the id from the game's new list and adds it once to the player's
            // checked list; the Contains test keeps duplicates out.
            newProducts.Remove(product.id);
            if (!checkedProducts.Contains(product.id))
                checkedProducts.Add(product.id);
        }

        // Buy shows while unbought, Equip while bought but not worn, Unequip while worn unless the
        // product is a default item.
        this.buttonBuy.gameObject.SetActive(bought == null);
        this.buttonEquip.gameObject.SetActive(bought != null && !equipped);
        this.buttonUnequip.gameObject.SetActive(equipped && !byDefault);
    }

    public void BuyProduct()
    {
        ProductObject product = this.currentProducts[this.currIdx];
        PURCHASE_RESULT result = product.GetType() == typeof(DecorationObject)
            ? CashTransactionsController.I.BuyDecoration((DecorationObject)product, true, false, true)
            : CashTransactionsController.I.BuyClothes((ClothesObject)product, true, false, true);
        if (result == PURCHASE_RESULT.OK)
        {
            SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIBuyItem);
            this.OnConfirmPurchaseProduct();
        }
        else
        {
            // Any result other than OK subscribes to CONFIRM_PURCHASE_ITEM, so the buttons refresh
            // when that event arrives.
            SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick);
            EventController.I.StartListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, this.OnConfirmPurchaseProduct, true);
        }
    }

    public virtual void Equip()
    {
    }

    public virtual void Unequip()
    {
    }

    protected virtual void OnConfirmPurchaseProduct()
    {
        // Unsubscribes before refreshing so one confirmation does not refresh again on a later
        // event; a direct purchase also comes through here, with no listener to remove.
        EventController.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, this.OnConfirmPurchaseProduct);
        this.LoadCurrentElement(true);
    }

    void OnDisable()
    {
        // Leaving the screen drops any pending listener, so a later confirmation does not refresh
        // a hidden selector.
        EventController.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, this.OnConfirmPurchaseProduct);
    }
}
