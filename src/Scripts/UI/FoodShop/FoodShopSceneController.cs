/*
 * Runs the food shop scene. On start it shows an interstitial ad, plays the food-shop tutorial
 * dialogue when that step is active, and fills the shelf slots with the food products of the
 * current section. NextSection and PreviousSection move between sections with wraparound and
 * reload the slots. An approved purchase in BuyFood drops a physics copy of the icon into the
 * shopping cart at once. Any other result stores the element in pendingFood, and the drop waits
 * for the confirm-purchase event. During the tutorial's SAYS_C step, the fifth drop shows a
 * closing bubble and returns to the main scene.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class FoodShopSceneController : GenericSceneController
{
    public List<FoodElementController> food;
    public List<FoodShelfController> shelves;
    /// <summary>
    /// Section whose products are shown. It starts at 1, and Load shows only products whose shelf
    /// section equals it.
    /// </summary>
    private int currentSection = 1;
    public GameObject character;
    /// <summary>
    /// Element bought while a confirmation is pending. BuyFood sets it and OnConfirmPurchase drops
    /// it.
    /// </summary>
    private FoodElementController pendingFood;
    public GameObject[] elementsToHideInTutorial;
    /// <summary>
    /// Counts drops made during tutorial step STEP_006_MIMITOS_SAYS_C.
    /// </summary>
    private int foodBought;

    public void SwitchPotions()
    {
        Singleton<SceneLoader>.I.Load("PotionsShopScene", null, false, true, null);
    }

    // Use this for initialization
    void Start()
    {
        // The ad result callback does nothing, so the code below runs without waiting for the ad.
        Singleton<AdsController>.I.ShowIntersitial(delegate (ShowResult obj)
        {

        }
            );

        if (TUT.IsActive())
        {
            if (TUT.Current() == GameController.TUTORIAL_STEP.STEP_005_FOOD_SHOP)
            {
                foreach (var e in elementsToHideInTutorial)
                {
                    e.SetActive(false);
                }
                this.character.SetActive(true);
                // Chained dialogue: after 0.3s the step becomes SAYS_A and bubble Tutorial.006
                // shows. Its callback sets SAYS_B, waits 0.3s and shows Tutorial.007, whose
                // callback sets SAYS_C, the step ConfirmBuyFood counts purchases in.
                DOVirtual.DelayedCall(0.3f, delegate ()
                {
                    GC.I().currentTutorialStep = GameController.TUTORIAL_STEP.STEP_006_MIMITOS_SAYS_A;

                    SpeechBubbleController.CreateSpeechBubble(GameObjectTranslator.i18n("Tutorial.006"),
                                                new Vector2(-230, -170),
                                                delegate
                                                {
                                                    GC.I().currentTutorialStep = GameController.TUTORIAL_STEP.STEP_006_MIMITOS_SAYS_B;
                                                    DOVirtual.DelayedCall(0.3f, delegate ()
                                                    {
                                                        SpeechBubbleController.CreateSpeechBubble(GameObjectTranslator.i18n("Tutorial.007"),
                                                                                    new Vector2(-230, -170),
                                                                                    delegate
                                                                                    {
                                                                                        GC.I().currentTutorialStep = GameController.TUTORIAL_STEP.STEP_006_MIMITOS_SAYS_C;

                                                                                    }, true);
                                                    }, true);
                                                }, true);
                }, true);
            }
        }
        // Runs right after the dialogue is scheduled, so the shelves fill while the first delay is
        // still pending.
        this.Load();
    }

    private void Load()
    {
        GC.I().newFood.Clear();
        GC.I().Save();

        // Hides every slot first, so slots beyond this section's product count stay hidden.
        foreach (FoodElementController fec in this.food)
        {
            fec.gameObject.SetActive(false);
        }
        var cont = 0;

        // Products are ordered by shelf id, then product id, and the nth match fills slot n. The
        // food list therefore needs at least as many slots as the largest section has products.
        foreach (FoodObject f in Singleton<ProductController>.I.productsFood.OrderBy(x => x.shelf.id).ThenBy(x => x.id))
        {
            if (f.shelf.section == this.currentSection)
            {
                this.food[cont].gameObject.SetActive(true);
                this.food[cont].imageIcon.sprite = Resources.Load<Sprite>("Sprites/Shop/ProductObjects/ConsumableObjects/" + f.imageName);
                this.food[cont].price.text = f.price.GetValue().ToString();
                this.food[cont].priceIcon.sprite = f.price.GetSpriteIcon();
                this.food[cont].foodObject = f;
                if (f.levelRequired > Singleton<PlayerController>.I.Level)
                {
                    this.food[cont].foodShelf.band.SetActive(true);
                    // Uses a material copy so the grayscale value changes only this icon.
                    Material lockedObjectMaterial = Instantiate(this.food[cont].imageIcon.material);
                    lockedObjectMaterial.SetFloat("_GrayscaleAmount", 1f);
                    this.food[cont].imageIcon.material = lockedObjectMaterial;

                    if (TUT.IsActive())
                    {
                        this.food[cont].GetComponent<Button>().interactable = false;
                    }
                }
                else
                {
                    this.food[cont].foodShelf.band.SetActive(false);
                    Material unlockedObjectMaterial = Instantiate(this.food[cont].imageIcon.material);
                    unlockedObjectMaterial.SetFloat("_GrayscaleAmount", 0f);
                    this.food[cont].imageIcon.material = unlockedObjectMaterial;
                }
                // A product with levelRequired 3 shows "LV 3".
                this.food[cont].foodShelf.level.text = "LV " + f.levelRequired;

                this.food[cont].foodShelf.hungerValue.text = f.hunger.ToString();
                this.food[cont].foodShelf.xpValue.text = f.xp.ToString();

                cont++;
            }
        }

    }

    public override void GoBack()
    {
        Singleton<SceneLoader>.I.Load("MainScene", null, false, true, null);
    }

    public void NextSection()
    {
        this.currentSection += 1;
        // Wraps forward: with sections 1 to 3, moving from 3 tries 4, finds no products and
        // returns to 1.
        if (Singleton<ProductController>.I.productsFood.FindAll(x => x.shelf.section == this.currentSection).Count == 0)
        {
            this.currentSection = 1;
        }
        this.Load();
    }

    public void PreviousSection()
    {
        this.currentSection -= 1;
        if (Singleton<ProductController>.I.productsFood.FindAll(x => x.shelf.section == this.currentSection).Count == 0)
        {
            // Wraps backward: moving from section 1 tries 0, finds no products and jumps to the
            // highest section number present.
            this.currentSection = Singleton<ProductController>.I.productsFood.Max(x => x.shelf.section);
        }
        this.Load();
    }

    public void BuyFood(FoodElementController foodElement)
    {

        // Only APPROVED drops the item immediately. Any other result registers OnConfirmPurchase
        // and keeps the element for later.
        if (Singleton<CashTransactionsController>.I.BuyFood(foodElement.foodObject, true, false) == PURCHASE_RESULT.APPROVED)
        {
            Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIBuyItem);
            this.ConfirmBuyFood(foodElement);
        }
        else
        {
            pendingFood = foodElement;
            Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
            Singleton<EventController>.I.StartListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchase, true);
        }
    }

    public void ConfirmBuyFood(FoodElementController foodElement)
    {

        // The prefab is parented under the object named ShoppingCartContainer without keeping its
        // world position, then placed 70 units above the icon.
        GameObject foodDroped = Instantiate(Resources.Load("Prefabs/PhysicFood")) as GameObject;
        foodDroped.transform.SetParent(GameObject.Find("ShoppingCartContainer").transform, false);
        foodDroped.GetComponent<Image>().sprite = foodElement.imageIcon.sprite;
        foodDroped.transform.position = foodElement.imageIcon.transform.position + new Vector3(0,70f,0);
        foodDroped.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f);

        float randomLateralForce = 0f;
        // The sideways push depends on the icon's x position. Below 0 it gets 2000 to 3499
        // (rightward). Strictly between 0 and 100 it gets -1000 to -401. Anything else, including
        // exactly 0, gets -6000 to -5401. Integer Random.Range excludes its upper bound.
        if(foodElement.imageIcon.transform.position.x < 0)
        {
            randomLateralForce = 2000+Random.Range(0, 1500);
        }else if(foodElement.imageIcon.transform.position.x > 0 && foodElement.imageIcon.transform.position.x < 100)
        {
            randomLateralForce = -1000 + Random.Range(0, 600);
        }else
        {
            randomLateralForce = -6000 + Random.Range(0, 600);
        }

        // The upward force is 4000 to 6499.
        foodDroped.GetComponent<Rigidbody2D>().AddForce(new Vector2(randomLateralForce, (4000 + Random.Range(0, 2500))));

        if (TUT.IsActive())
        {
            if (TUT.Current() == GameController.TUTORIAL_STEP.STEP_006_MIMITOS_SAYS_C)
            {
                foodBought++;
                // Tests for exactly 5, so the closing bubble appears once even if more items are
                // bought.
                if(foodBought == 5){
                    SpeechBubbleController.CreateSpeechBubble(GameObjectTranslator.i18n("Tutorial.0XX"),
                                                new Vector2(-230, -170),
                                                delegate
                                                {
                                                    // Dismissing the bubble advances the tutorial to
                                                    // STEP_007_RETURN_TO_KITCHEN, then GoBack loads
                                                    // MainScene.
                                                    Singleton<GameController>.I.currentTutorialStep = GameController.TUTORIAL_STEP.STEP_007_RETURN_TO_KITCHEN;

                                                    this.GoBack();
                                                }, true);
                }
            }
        }

    }


    public void OnConfirmPurchase()
    {
        // Unsubscribes before acting, so one registration leads to one drop.
        Singleton<EventController>.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchase);
        if (pendingFood != null)
        {
            ConfirmBuyFood(pendingFood);
        }


    }

    void OnDisable()
    {
        // Removes the listener when this object is disabled, so a confirmation arriving afterwards
        // doesn't call into this controller.
        Singleton<EventController>.I.StopListening(PURCHASE_EVENTS.CONFIRM_PURCHASE_ITEM, OnConfirmPurchase);
    }

}
