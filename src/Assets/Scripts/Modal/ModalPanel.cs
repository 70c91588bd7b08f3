/*
 * Builds a modal dialog for Unity UI and runs its show and hide sequence. A static factory loads
 * one of three prefabs from Resources, parents it under the ModalCanvas object and returns its
 * ModalPanel. NewChoice then fills the panel from a ModalPanelDetails: it hides all three buttons,
 * the icon and the input field, and turns back on only the parts the details supply, wiring click
 * listeners for actions, hiding and click sound. Start, which Unity runs after that setup, moves
 * the panel to the top of its siblings and fades it in. HidePanel fades the panel out and destroys
 * it.
 */
using System;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ModalPanel : MonoBehaviour {
	
	/// <summary>
	/// Bit flags. CreateI gives the Default bit no meaning, and when both other bits are set
	/// WithScroll takes precedence over TallSize.
	/// </summary>
	[Flags]
	public enum ModalPanelCreateOptions
	{
		/// <summary>
		/// The default.
		/// </summary>
		Default = 1 << 0,
		/// <summary>
		/// Will be scrollable vertically
		/// </summary>
		WithScroll = 1 << 1,
		/// <summary>
		/// Makes the panel taller to accomodate more buttons and for aligning to top
		/// </summary>
		TallSize = 1 << 2,
	}

    public Text title;
    public Text question;
    public Image iconImage;
    public Button button1;
    public Button button2;
	public Button button3;
    public Text button1Text;
    public Text button2Text;
	public Text button3Text;
	public Image button1Icon;
	public Image button2Icon;
	public Image button3Icon;
    public Button closeButton;
    public InputField inputField;
	public Text placeholderText;

	/// <summary>
	/// Assigned only in CreateI, and Start, HidePanel and ClosePanel all depend on it, so the panel
	/// must be made through the factory.
	/// </summary>
	private GameObject modalPanelObject;
	private ModalPanel modalPanel;
	/// <summary>
	/// Stored by NewChoice and read by HidePanel, so NewChoice must run before the panel is hidden.
	/// </summary>
	private ModalPanelDetails panelDetails;

	public GameObject modalPanelBg;

	private bool onShowPanelCompleteCallback;
	/// <summary>
	/// Read once in Start, so NewChoice has to set it in the same frame as CreateI or the
	/// show-complete callback is never hooked.
	/// </summary>
	private UnityAction onShowPanelCompleteCallbackAction;

	public static ModalPanel CreateWithScroll()
	{
		return CreateI(ModalPanelCreateOptions.WithScroll);
	}

	public static ModalPanel CreateI(ModalPanelCreateOptions options = ModalPanelCreateOptions.Default)
	{
		// Example: options = WithScroll | TallSize (value 6) gives 6 & 2 == 2, so the scroll
		// prefab loads and the tall flag is ignored.
		var withScroll = (options & ModalPanelCreateOptions.WithScroll) == ModalPanelCreateOptions.WithScroll;
		var tallSize = (options & ModalPanelCreateOptions.TallSize) == ModalPanelCreateOptions.TallSize;

		GameObject newModalPanel;
		if(withScroll)
		{
			newModalPanel = Instantiate(Resources.Load("Prefabs/ModalPanelScroll")) as GameObject;
		}
		else if (tallSize)
		{
			newModalPanel = Instantiate(Resources.Load("Prefabs/ModalPanelTall")) as GameObject;
		}
		else
		{
			newModalPanel = Instantiate(Resources.Load("Prefabs/ModalPanel")) as GameObject;
		}

		ModalPanel p = newModalPanel.GetComponent<ModalPanel>();
		p.modalPanelObject = newModalPanel;
		// Sets the GameObject's name, replacing the "(Clone)" name that Instantiate gives it.
		p.name = "ModalPanel";

		// bring the prefab into view
		newModalPanel.transform.SetParent(GameObject.Find("ModalCanvas").GetComponent<Transform>(), false);
		return p;
	}

	void Start()
	{
		// As the last child of the canvas, this panel draws over any earlier panels.
		modalPanelObject.transform.SetAsLastSibling();

		// Alpha starts at 0 so the 0.2 second fade below always begins from fully transparent.
		modalPanelObject.GetComponent<CanvasGroup>().alpha = 0.0f;

		if(onShowPanelCompleteCallbackAction != null)
		{
			modalPanelObject.GetComponent<CanvasGroup>().DOFade(1, 0.2f).SetEase(Ease.OutSine).OnComplete(onShowPanelComplete);
		}
		else
		{
			modalPanelObject.GetComponent<CanvasGroup>().DOFade(1, 0.2f).SetEase(Ease.OutSine);
		}
	}
    
    public void NewChoice(ModalPanelDetails details)
    {
        modalPanelObject.SetActive(true);

        iconImage.gameObject.SetActive(false);

		panelDetails = details;

		// Each button stays hidden unless its details are given below.
		button1.gameObject.SetActive(false);
	    button2.gameObject.SetActive(false);
		button3.gameObject.SetActive(false);

		if(inputField)
		{
			inputField.gameObject.SetActive(false);
		}

		closeButton.gameObject.SetActive(true);

        this.question.supportRichText = true;
        this.question.text = details.question;
        this.title.text = details.title;

		// icon
		if(details.hideCloseButton)
		{
			closeButton.gameObject.SetActive(false);
		}

        if (details.iconImage) {
			this.iconImage.sprite = details.iconImage;
			iconImage.gameObject.SetActive(true);
		}

        // Focuses the field so typing goes straight in, and raises the background by 100 local
        // units over 0.2 seconds.
        if (details.showInput)
        {
			inputField.gameObject.SetActive(true);
            this.inputField.placeholder = this.placeholderText;
			inputField.Select();
			inputField.ActivateInputField();
			modalPanelBg.transform.DOLocalMoveY(100, 0.2f);
		}

		/// Button 1
        if (details.button1Details != null) {
			// Clears the runtime listeners left by an earlier NewChoice, so repeated calls don't
			// stack actions.
			button1.onClick.RemoveAllListeners();
			if(details.button1Details.action != null)
			{
				button1.onClick.AddListener(details.button1Details.action);
			}

			// Only button 1 forwards the input text, after trimming it, so "  Bob " arrives as
			// "Bob". Listeners run in the order they were added: action, input action, hide, then
			// sound.
			if(details.button1Details.actionWithInputValue != null)
			{
				button1.onClick.AddListener(
					() => { 
						details.button1Details.actionWithInputValue(this.inputField.text.Trim());
					}
				);
			}

			// Added after the actions, so they run before the fade-out starts.
			if(details.hideOnClick)
			{
				button1.onClick.AddListener(HidePanel);
			}

			if(details.autoSFX)
			{
				button1.onClick.AddListener(delegate {
                    Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
				});
			}

			// Set button text
			button1Text.text = details.button1Details.buttonTitle;

			// Set button icon		
			if (details.button1Details.buttonLeftIcon != null) {
				button1Icon.sprite = details.button1Details.buttonLeftIcon;
				button1Icon.gameObject.SetActive(true);
			}

			// Optional highlight
			ConfigureButton(details.button1Details, button1);

			// Open
			button1.gameObject.SetActive(true);

        }

		/// Button 2
        if (details.button2Details != null) {
			button2.onClick.RemoveAllListeners();
			if(details.button2Details.action != null)
			{
				button2.onClick.AddListener(details.button2Details.action);
			}

			if(details.hideOnClick)
			{
				button2.onClick.AddListener(HidePanel);
			}

			if(details.autoSFX)
			{
				button2.onClick.AddListener(delegate {
					Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
				});
			}

			// Set button text
			button2Text.text = details.button2Details.buttonTitle;

			// Set button icon
			if (details.button2Details.buttonLeftIcon != null)
			{
				button2Icon.sprite = details.button2Details.buttonLeftIcon;
				button2Icon.gameObject.SetActive(true);
			}
			// Optional highlight
			ConfigureButton(details.button2Details, button2);

			// Open
			button2.gameObject.SetActive(true);

        }        
		
		/// Button 3
		if (details.button3Details != null)
		{
			button3.onClick.RemoveAllListeners();
			if(details.button3Details.action != null)
			{
				button3.onClick.AddListener(details.button3Details.action);
			}

			if(details.hideOnClick)
			{
				button3.onClick.AddListener(HidePanel);
			}

			if(details.autoSFX)
			{
				button3.onClick.AddListener(delegate {
                    Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
				});
			}

			// Set button text
			button3Text.text = details.button3Details.buttonTitle;

			// Set button icon
			if (details.button3Details.buttonLeftIcon != null)
			{
				button3Icon.sprite = details.button3Details.buttonLeftIcon;
				button3Icon.gameObject.SetActive(true);
			}

			// Optional highlight
			ConfigureButton(details.button3Details, button3);

			// Open
			button3.gameObject.SetActive(true);
		}

		// Close button
		if(details.closeButtonAction != null)
		{
			// Listeners are replaced only when a close action is given. The close button is shown
			// again even if hideCloseButton hid it above.
			closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener(details.closeButtonAction);
			closeButton.gameObject.SetActive(true);

			if(details.autoSFX)
			{
				closeButton.onClick.AddListener(delegate {
                    
				});
			}
		}

		// On Show complete
		if(details.onShowPanelComplete != null)
		{
			onShowPanelCompleteCallbackAction = details.onShowPanelComplete;
		}

		// Added last, so any close action runs before the panel fades out.
		closeButton.onClick.AddListener (HidePanel);
    }

	/// <summary>
	/// Copies the button's SpriteState, edits the copy and assigns it back. SpriteState is a
	/// struct, so editing button.spriteState in place would not change the button.
	/// </summary>
	void ConfigureButton(EventButtonDetails buttonDetails, Button button)
	{
		// Optional colors to add a panel
		SpriteState spriteState = button.spriteState;
		switch (buttonDetails.buttonColor)
		{
		case BUTTON_COLOR.BLUE:
			button.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonBlueWidth");
			spriteState.pressedSprite = Resources.Load<Sprite>("Sprites/Buttons/buttonBlueWidthPressed");
			// The variations in pressed sprite color, can't be done at runtime
			break;
		case BUTTON_COLOR.GOLD:
			button.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonGoldWidth");
			spriteState.pressedSprite = Resources.Load<Sprite>("Sprites/Buttons/buttonGoldWidthPressed");
			// The variations in pressed sprite color, can't be done at runtime
			break;
		case BUTTON_COLOR.RED:
			button.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonRedWidth");
			spriteState.pressedSprite = Resources.Load<Sprite>("Sprites/Buttons/buttonRedWidthPressed");
			// The variations in pressed sprite color, can't be done at runtime
			break;
	    case BUTTON_COLOR.GREEN:
	        button.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonGreenWidth");
            spriteState.pressedSprite = Resources.Load<Sprite>("Sprites/Buttons/buttonGreenWidthPressed");
            // The variations in pressed sprite color, can't be done at runtime
	        break;
		// Any other color leaves the prefab's own normal and pressed sprites.
		default:
			break;
		}

		// Apply to button
		button.spriteState = spriteState;
	}

    void OnEnable()
    {   
    }

	/// <summary>
	/// Fades the panel out over 0.3 seconds and then destroys it through ClosePanel.
	/// </summary>
	public void HidePanel()
	{
		if(panelDetails.autoSFX)
		{
		}

		// Blocks repeat clicks during the 0.3 second fade, so an action can't fire twice.
		button1.interactable = false;
		button2.interactable = false;
		button3.interactable = false;

		modalPanelObject.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(ClosePanel);
	}

	private void ClosePanel()
	{
		modalPanelObject.SetActive(false);
		// modalPanelObject is this same GameObject, so the panel and all its children are removed
		// at the end of the frame.
		Destroy(gameObject);
	}

	public void ClosePanelFromButton()
	{
        // Plays the back sound and closes at once, with no fade.
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonBackClick);
		ClosePanel();
	}

	/// <summary>
	/// Called only by the fade-in tween, and only when Start found a callback, so the action is
	/// never null here.
	/// </summary>
	void onShowPanelComplete()
	{
		onShowPanelCompleteCallbackAction();
	}
}
