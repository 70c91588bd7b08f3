/*
 * A clothing slot button in the character customizer that keeps one clothes product of its own
 * type and opens the shop selector on it. Refresh takes the player's equipped, non-default bought
 * item of this type. If there is none, it takes the non-default product of that type with the
 * lowest levelRequired. SelectForEdit first calls the scene's UnselectAllButtonsExceptThis and
 * plays a click sound. On the first press it refreshes, highlights the slot and loads the
 * selector. Later presses step the selector to its next element.
 */
using System.Linq;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.UI;

public class ClothesSlotController : MonoBehaviour
{
    private ClothesObject currentClotheObject;

    public ClothesShopSelectorController clothesShopSelector;
    public CharacterController character;
    public bool lastState;
    public string type;

    // Use this for initialization
    public void Start()
    {
        this.Refresh();
    }

    public void Refresh()
    {
        BoughtClothesObject clothe = Singleton<PlayerController>.I.boughtClothes.Find(x => x.equipped && x.GetProductObject().type == this.type && !x.GetProductObject().byDefault);
        if (clothe != null)
        {
            this.currentClotheObject = clothe.GetProductObject();
        }
        else
        {
            // OrderBy before Where still gives the lowest levelRequired match, because the sort
            // order is kept by the filter. FirstOrDefault leaves currentClotheObject null when no
            // product matches.
            this.currentClotheObject = Singleton<ProductController>.I.productsClothes.OrderBy(x => x.levelRequired).Where(x => !x.byDefault && x.type == this.type).FirstOrDefault();
        }
    }

    public void SelectForEdit()
    {
        FindObjectOfType<ClothesShopSceneController>().UnselectAllButtonsExceptThis(this);
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        // lastState is false until this slot has been selected once, so only that first press
        // loads the selector.
        if (this.lastState == false)
        {
            this.lastState = true;
            this.Refresh();
            this.SelectButton();
            this.clothesShopSelector.gameObject.SetActive(true);
            this.clothesShopSelector.GetComponent<ClothesShopSelectorController>().Load(this.currentClotheObject);
        }
        else
        {
            this.clothesShopSelector.GetComponent<ClothesShopSelectorController>().NextElement();
        }
    }

    private void SelectButton()
    {
        this.gameObject.FindObject("Background").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonDecorationSelectorActive");
        // With loops set to -1 and Yoyo, the icon scales to 1.1 and back every 0.3 s, and keeps
        // repeating.
        this.gameObject.FindObject("Icon").transform.DOScale(new Vector2(1.1f,1.1f), 0.3f).SetLoops(-1, LoopType.Yoyo);

    }
}
