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

    protected List<ProductObject> currentProducts = new List<ProductObject>();
    protected int currIdx;

    public void Load(ProductObject product)
    {
        this.LoadProducts(product);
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
        ClothesObject product = (ClothesObject)this.currentProducts[this.currIdx];
        BoughtClothesObject bought = PlayerController.I.boughtClothes.Find(x => x.id == product.id);

        if (!onlyRefresh)
        {
            this.nameLabel.text = GameObjectTranslator.i18n(product.nameKey);
            this.priceLabel.text = product.price.GetValue().ToString();
            this.priceIcon.sprite = product.price.GetSpriteIcon();
            GC.I().newClothes.Remove(product.id);
            if (!PlayerController.I.newProductsClothesChecked.Contains(product.id))
                PlayerController.I.newProductsClothesChecked.Add(product.id);
        }

        this.buttonBuy.gameObject.SetActive(bought == null);
        this.buttonEquip.gameObject.SetActive(bought != null && !bought.equipped);
        this.buttonUnequip.gameObject.SetActive(bought != null && bought.equipped && !product.byDefault);
    }

    public void BuyProduct()
    {
        if (CashTransactionsController.I.BuyClothes((ClothesObject)this.currentProducts[this.currIdx], true, false, true) == PURCHASE_RESULT.OK)
        {
            SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIBuyItem);
            this.OnConfirmPurchaseProduct();
        }
        else
        {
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
        EventController.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, this.OnConfirmPurchaseProduct);
        this.LoadCurrentElement(true);
    }

    void OnDisable()
    {
        EventController.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, this.OnConfirmPurchaseProduct);
    }
}
