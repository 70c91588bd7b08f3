/*
 * Drives the shop menu. PressShopButton opens or closes a container of shop buttons over a dimmed
 * background, animating scale, fade and background colour with DOTween. Each time the menu opens,
 * ManageButtonsStatus hides every shop line and button, then shows only those that fit the
 * player's current room. The four room handlers switch the main scene into edit mode, and the
 * food, potions and clothes handlers load their own scenes. Each of these handlers then calls
 * PressShopButton, which closes the menu when it is open. isOpened is the only state shared by the
 * open and close paths.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using EazyTools.SoundManager;

//Mimitos - El controlador del botó de tothom a la tenda
public class ButtonShopController : MonoBehaviour
{
    /// <summary>
    /// Dimming overlay behind the menu. Opening fades it from transparent white to alpha 0.5, and
    /// closing fades it back to 0. While the tutorial is active, its Button is made
    /// non-interactable in Start.
    /// </summary>
    public Image background;
    /// <summary>
    /// Both the open and close paths fade this container through GetComponent&lt;CanvasGroup&gt;(),
    /// so it must carry a CanvasGroup.
    /// </summary>
    [Header("FatherLine")]
    public GameObject buttonsContainer;

    /// <summary>
    /// Every shop has a line object and a button object. DisableAllButtons and ManageButtonsStatus
    /// always hide or show each pair together.
    /// </summary>
    [Header("Bathroom Shop")]
    public GameObject lineBathroom;
    public GameObject buttonBathroom;

    [Header("Bedroom Shop")]
    public GameObject lineBedroom;
    public GameObject buttonBedroom;

    [Header("Dinningroom Shop")]
    public GameObject lineDinningroom;
    public GameObject buttonDinningroom;

    [Header("Kitcjen Shop")]
    public GameObject lineKitchen;
    public GameObject buttonKitchen;

    [Header("Clothes Shop")]
    public GameObject lineClothes;
    public GameObject buttonClothes;

    [Header("Food Shop")]
    public GameObject lineFood;
    public GameObject buttonFood;

    [Header("Potions Shop")]
    public GameObject linePotions;
    public GameObject buttonPotions;

    public NotificationBadgeController badge;

    /// <summary>
    /// Set to true when opening starts and cleared as soon as closing starts, before the close
    /// tween has finished. A press during the close animation therefore takes the open branch.
    /// </summary>
    private bool isOpened = false;

	/// <summary>
	/// Starts with the menu closed, its container inactive and the background hidden, so the first
	/// press always opens.
	/// </summary>
	void Start () {

        buttonsContainer.SetActive(false);
        isOpened = false;
        background.gameObject.SetActive(false );

        if (TUT.IsActive())
        {
            background.GetComponent<Button>().interactable = false;
        }

    }

    #region PressShopButton
    public void PressShopButton()
    {
        if (isOpened)
        {
            isOpened = false;

            Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUISwitchOff);
            buttonsContainer.GetComponent<CanvasGroup>().DOFade(0f, 0.2f);

            background.DOFade(0f, 0.2f);

            // The container and background are only deactivated once the 0.2 s InBack squash
            // completes. Scale and alpha are reset here so the next open starts from a collapsed,
            // transparent state.
            buttonsContainer.transform.DOScaleY(0f, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
            {
                buttonsContainer.transform.localScale = new Vector2(1, 0);
                buttonsContainer.GetComponent<CanvasGroup>().alpha = 0;
                buttonsContainer.SetActive(false );
                background.gameObject.SetActive(false );
            });


        }
        else
        {
            Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUISwitchOn);

            // Kills any close tweens still running. DOKill does not fire their OnComplete, so a
            // menu reopened mid-close is not deactivated afterwards.
            buttonsContainer.transform.DOKill();
            buttonsContainer.GetComponent<CanvasGroup>().DOKill();
            background.DOKill();
            isOpened = true;
            // Rebuilds the visible buttons before the container is activated, so it appears with
            // only the current room's shops.
            ManageButtonsStatus();
            buttonsContainer.SetActive(true);

            background.gameObject.SetActive(true );

            // Starts collapsed and transparent. The tweens below fade alpha to 1 over 0.15 s and
            // grow Y scale from 0 to 1 over 0.3 s with an OutBack overshoot.
            buttonsContainer.transform.localScale = new Vector2(1, 0);
            buttonsContainer.GetComponent<CanvasGroup>().alpha = 0;

            background.color = new Color(1,1,1,0);

             buttonsContainer.GetComponent<CanvasGroup>().DOFade(1, 0.15f);

            background.DOColor(new Color(1,1,1,0.5f), 0.15f);

            buttonsContainer.transform.DOScaleY(1, 0.3f).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Every listed room shows its own shop plus clothes. The kitchen also shows food and potions,
    /// four pairs in all. A room not in the switch leaves every button hidden after
    /// DisableAllButtons.
    /// </summary>
    void ManageButtonsStatus()
    {
        DisableAllButtons();

        switch (Singleton<PlayerController>.I.status.currentRoom)
        {
            case ROOM.BATHROOM:
                buttonBathroom.SetActive(true);
                lineBathroom.SetActive(true);
                lineClothes.SetActive(true);
                buttonClothes.SetActive(true);
                break;
            case ROOM.BEDROOM:
                lineBedroom.SetActive(true);
                buttonBedroom.SetActive(true);
                lineClothes.SetActive(true);
                buttonClothes.SetActive(true);
                break;
            case ROOM.DINNINGROOM:
                lineDinningroom.SetActive(true);
                buttonDinningroom.SetActive(true);
                lineClothes.SetActive(true);
                buttonClothes.SetActive(true);
                break;
            case ROOM.KITCHEN:
                lineKitchen.SetActive(true);
                buttonKitchen.SetActive(true);
                lineClothes.SetActive(true);
                buttonClothes.SetActive(true);
                lineFood.SetActive(true);
                buttonFood.SetActive(true);
                linePotions.SetActive(true);
                buttonPotions.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Hides all seven line and button pairs so ManageButtonsStatus can start from an empty menu.
    /// </summary>
    void DisableAllButtons()
    {
        lineBathroom.SetActive(false);
        buttonBathroom.SetActive(false);

        lineBedroom.SetActive(false);
        buttonBedroom.SetActive(false);

        lineDinningroom.SetActive(false);
        buttonDinningroom.SetActive(false);

        lineKitchen.SetActive(false);
        buttonKitchen.SetActive(false);

        lineClothes.SetActive(false);
        buttonClothes.SetActive(false);

        lineFood.SetActive(false);
        buttonFood.SetActive(false);

        linePotions.SetActive(false);
        buttonPotions.SetActive(false);
    }
    #endregion

    #region PressShopRoomButton
    /// <summary>
    /// During the tutorial, only the kitchen handler hides the main scene's repair indicator. Like
    /// the other room handlers, it then puts the room into edit mode and toggles the menu shut.
    /// </summary>
    public void PressKitchenShopButton()
    {
        if (TUT.IsActive())
        {
            FindObjectOfType<MainSceneController>().repairIndicador.gameObject.SetActive(false);
        }

        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        FindObjectOfType<MainSceneController>().SetRoomInEditMode();
        PressShopButton();
    }

    public void PressBedroomShopButton()
    {
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        FindObjectOfType<MainSceneController>().SetRoomInEditMode();
        PressShopButton();
    }

    public void PressBathroomShopButton()
    {
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        FindObjectOfType<MainSceneController>().SetRoomInEditMode();
        PressShopButton();
    }

    public void PressDinninroomShopButton()
    {
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        FindObjectOfType<MainSceneController>().SetRoomInEditMode();
        PressShopButton();
    }
    #endregion

    #region PressPersonalStoreButton
    /// <summary>
    /// Starts loading the food shop scene, then toggles the menu closed. The potions and clothes
    /// handlers below follow the same order.
    /// </summary>
    public void PressFoodShopButton()
    {
        Singleton<SceneLoader>.I.Load("FoodShopScene", null, true);
        PressShopButton();

    }

    public void PressPotionsShopButton()
    {
        Singleton<SceneLoader>.I.Load("PotionsShopScene", null, true);
        PressShopButton();
    }

    public void PressClothesShopButton()
    {
        Singleton<SceneLoader>.I.Load("ClothesShopScene", null, true);
        PressShopButton();
    }
    #endregion


}
