/*
 * Lets the player browse, try on, equip and unequip clothing of one type on a Spine character.
 * LoadProducts builds the list and the base selector moves currIdx through it. Every displayed
 * item is put on the character through TryClothes. Items that are not owned and are rewarded by a
 * stickers sheet are shown with an album link in place of the buy button. Unequipping restores the
 * default attachment of the same type, or the "normal" skin for skins.
 */
using System.Linq;
using EasyMobile;
using I2.Loc;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using SoundManager = EazyTools.SoundManager;

public class ClothesShopSelectorController : ProductShopSelectorController 
{
    public CharacterAnimationController character;
    public Button buttonLockedByAlbum;
    private string currentType;
    public Text albumLabel;

    protected override void LoadProducts (ProductObject productObject) {
        this.currentType = ((ClothesObject)productObject).type;
        // For ordinary types, default items are left out, since they cannot be sold. For "skins",
        // every skin is listed whatever its byDefault value. The list is sorted by levelRequired,
        // ascending.
        this.currentProducts = ProductController.I.productsClothes.FindAll(x => ( (x.type == this.currentType && x.byDefault == false) || (x.type == "skins" && this.currentType == "skins")) ).OrderBy(x => x.levelRequired).Cast<ProductObject>().ToList();
    }

    protected override ProductObject LoadProduct () {
        ProductObject productObject = this.currentProducts[currIdx];

        this.TryClothes ();

        return productObject;
    }

    public override void LoadCurrentElement(bool onlyRefresh = false)
    {
        base.LoadCurrentElement(onlyRefresh);

        buttonLockedByAlbum.gameObject.SetActive(false);
        albumLabel.gameObject.SetActive(false);

        // The album lock and label were hidden above, so an owned item ends up with neither of
        // them, and the buy button keeps whatever state the base call gave it.
        if (PlayerController.I.boughtClothes.Find(x => x.id == this.currentProducts[this.currIdx].id) == null)
        {
            StickersSheet sheet = AlbumController.I.stickersSheets.Find(x => x.rewardClothesId == this.currentProducts[this.currIdx].id);

            if (sheet != null)
            {
                buttonLockedByAlbum.gameObject.SetActive(true);
                albumLabel.gameObject.SetActive(true);
                
                albumLabel.text = string.Format(GameObjectTranslator.i18n("ClothesScene.AlbumInfo"), sheet.id);
                

                buttonBuy.gameObject.SetActive(false);
            }
            else
            {
                buttonLockedByAlbum.gameObject.SetActive(false);
                albumLabel.gameObject.SetActive(false);
                buttonBuy.gameObject.SetActive(true);
            }
       }
    }

    protected virtual void OnConfirmPurchase()
    {
        this.character.SetAnimationByName("jump", true, 0.5f, null);
    }

    public void TryClothes()
    {
        // The character is restored first, so attachments from the previously viewed item do not
        // pile up on it.
        FindObjectOfType<ClothesShopSceneController>().RestoreCharacter();

        if (((ClothesObject)this.currentProducts[this.currIdx]).type == "skins") {
            this.character.GetComponent<SkeletonAnimation>().skeleton.SetSkin(((ClothesObject)this.currentProducts[this.currIdx]).slotName);
        } else {
            // The "others" and "othersface" slots are treated as mutually exclusive. Trying on one
            // of them hides whatever is in the other.
            if (((ClothesObject)this.currentProducts[this.currIdx]).type == "others" && ((ClothesObject)this.currentProducts[this.currIdx]).slotName == "othersface") {
                this.character.GetComponent<SkeletonAnimation>().skeleton.SetAttachment("others", "assets/hide");
            } else if (((ClothesObject)this.currentProducts[this.currIdx]).type == "others" && ((ClothesObject)this.currentProducts[this.currIdx]).slotName == "others") {
                this.character.GetComponent<SkeletonAnimation>().skeleton.SetAttachment("othersface", "assets/hide");
            }

            this.character.GetComponent<SkeletonAnimation>().skeleton.SetAttachment(((ClothesObject)this.currentProducts[this.currIdx]).slotName, ((ClothesObject)this.currentProducts[this.currIdx]).attachmentName);

            // Jackets also fill both sleeve slots, using the attachment name plus "_sleeve_l" or
            // "_sleeve_r".
            if (((ClothesObject)this.currentProducts[this.currIdx]).type == "jackets") 
            {
                this.character.GetComponent<SkeletonAnimation>().skeleton.SetAttachment("sleeve_l", ((ClothesObject)this.currentProducts[this.currIdx]).attachmentName + "_sleeve_l");
                this.character.GetComponent<SkeletonAnimation>().skeleton.SetAttachment("sleeve_r", ((ClothesObject)this.currentProducts[this.currIdx]).attachmentName + "_sleeve_r");
            }
        }

        // The animation is only started when it is not already playing, so browsing from item to
        // item does not restart the try-on loop.
        if (this.character.GetCurrentAnimationName() != "try_clothes")
        {
            this.character.SetAnimationByName ("try_clothes", true, 0.5f);
        }

    }

    public override void Equip () {
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUISwitchOn);
        BoughtClothesObject boughtClothesObject = PlayerController.I.boughtClothes.Find(x => x.id == this.currentProducts[this.currIdx].id);
        if (boughtClothesObject != null) {
            boughtClothesObject.Equip ();
        }

        this.TryClothes();
        this.LoadCurrentElement (true);
    }

    protected override void OnConfirmPurchaseProduct()
    {
        base.OnConfirmPurchaseProduct();

        this.character.SetAnimationByName("jump", true, 0.5f, null);
    }

    public void GoToAlbum()
    {
        // The sheet parameter is the sheet id minus one. Sheet 3, for example, is passed as "2".
        // This assumes the item is rewarded by some sheet, which is the case exactly when the
        // album button is visible.
        SceneLoader.I.Load("AlbumScene","sheet", (AlbumController.I.stickersSheets.Find(x => x.rewardClothesId == this.currentProducts[this.currIdx].id).id - 1).ToString());
    }

    public override void Unequip () {
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUISwitchOn);
        BoughtClothesObject boughtClothesObject = PlayerController.I.boughtClothes.Find (x => x.id == this.currentProducts [this.currIdx].id);
        if (boughtClothesObject != null) {
            boughtClothesObject.Unequip ();
        }

        if (((ClothesObject)this.currentProducts[this.currIdx]).type == "skins") {
            this.character.GetComponent<SkeletonAnimation>().skeleton.SetSkin("normal");
        } else {
            // The slot receives the attachment of the byDefault item of the current type. Jacket
            // sleeves are hidden rather than reset, because default items have no sleeve
            // attachments.
            this.character.GetComponent<SkeletonAnimation>().skeleton.SetAttachment(((ClothesObject)this.currentProducts[this.currIdx]).slotName, ProductController.I.productsClothes.Find (x => x.type == this.currentType && x.byDefault == true).attachmentName);

            if (((ClothesObject)this.currentProducts[this.currIdx]).type == "jackets") 
            {
                this.character.GetComponent<SkeletonAnimation>().skeleton.SetAttachment("sleeve_l", "assets/hide");
                this.character.GetComponent<SkeletonAnimation>().skeleton.SetAttachment("sleeve_r", "assets/hide");
            }
        }

        this.LoadCurrentElement (true);
    }
}
