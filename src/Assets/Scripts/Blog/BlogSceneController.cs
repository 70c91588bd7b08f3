/*
 * Shows one blog entry at a time, with navigation between entries, a like toggle, and a
 * subscription offer for players who are not subscribed. Start opens the entry with the highest
 * id. Every navigation goes through LoadEntry, which fills the labels, starts the image download,
 * updates the button states and reports the view to the server. Entries are addressed by id. Next
 * lowers the id by one and Previous raises it, so stepping through entries relies on the ids being
 * consecutive. The entry with id 1 serves as the "more info" entry that InfoEntry and the
 * subscription advert jump to.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EasyMobile;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using SoundManager = EazyTools.SoundManager;

public class BlogSceneController : GenericSceneController
{
    public Text titleLabel;
    public Text dateTimeLabel;
    public Image image;
    public Text textLabel;
    public Text text2Label;

    public Text likesCountLabel;
    public Text subscribeText;

    public Button previousButton;
    public Button nextButton;

    public GameObject buttonMoreinfo;
    public Button likeButton;
    public Image heart;

    public GameObject topContent;

    public BlogEntry currentEntry;

    public ScrollRect scrollRect;

    public GameObject buttonPrivacy;
    public GameObject buttonTOS;

    void Start()
    {
        // Highest id means newest entry, so the scene always opens on the latest post.
        this.LoadEntry(BlogController.I.entries.OrderByDescending(x => x.id).FirstOrDefault().id);

        this.buttonPrivacy.SetActive(false);
        this.buttonTOS.SetActive(false);

        if (PlayerController.I.subscribed == true)
        {
            this.topContent.gameObject.SetActive(false);
        }
        else
        {
            // The advert appears only once, because AdvertSubscription sets and saves the flag
            // before it shows the popup.
            if (GC.I().subscriptionInfoAdvertised == false)
            {
                this.AdvertSubscription();
            }

            this.topContent.gameObject.SetActive(true);
            // When purchasing is not initialized the price shows as "-", the same fallback
            // LoadEntry uses for [PRICE].
            this.subscribeText.text = string.Format(GameObjectTranslator.i18n("Blog.Subscribe"), InAppPurchasing.IsInitialized() ? InAppPurchasing.GetProductLocalizedData("subscription_s2").localizedPriceString : "-");
        }
    }

    private void AdvertSubscription()
    {
        // The flag is saved before the popup opens, so the advert is not repeated even if the
        // player leaves without pressing the button.
        GC.I().subscriptionInfoAdvertised = true;
        GC.I().Save();
        ModalPanel choice3 = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
        ModalPanelDetails details = new ModalPanelDetails()
        {
            title = GameObjectTranslator.i18n("Popup.SubscriptionAdvert.Title"),
            question = GameObjectTranslator.i18n("Popup.SubscriptionAdvert.Text"),
            hideCloseButton = true,
        };

        details.button1Details = new EventButtonDetails()
        {
            buttonTitle = GameObjectTranslator.i18n("Blog.MoreInfo2"),
            action = delegate
            {
                this.LoadEntry(1); 
            }
        };
        choice3.NewChoice(details);
    }

    /// <summary>
    /// Entries are ordered by id descending, so the first one is the highest id and the last one is
    /// the lowest. At the highest id only Next is enabled, and at the lowest only Previous is
    /// enabled. With a single entry, both are disabled.
    /// </summary>
    private void SetButtonsStatus()
    {
        if (BlogController.I.entries.Count == 1)
        {
            this.nextButton.interactable = false;
            this.previousButton.interactable = false;
        }
        else if (this.currentEntry.id == BlogController.I.entries.OrderByDescending(x => x.id).FirstOrDefault().id) //este es el primero
        {
            this.nextButton.interactable = true;
            this.previousButton.interactable = false;
        }
        else if (this.currentEntry.id == BlogController.I.entries.OrderByDescending(x => x.id).LastOrDefault().id) //este es el ultimo
        {
            this.nextButton.interactable = false;
            this.previousButton.interactable = true;
        }
        else
        {
            this.nextButton.interactable = true;
            this.previousButton.interactable = true;
        }
    }

    public void NextEntry()
    {
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick);
        this.LoadEntry(this.currentEntry.id - 1);
    }

    public void InfoEntry()
    {
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick);
        this.LoadEntry(1);
    }

    public void PreviousEntry()
    {
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick);
        this.LoadEntry(this.currentEntry.id + 1);
    }

    /// <summary>
    /// lastReadedBlogEntryId only ever grows. Reading entry 3 after entry 7 leaves it at 7.
    /// </summary>
    private void LoadEntry(int id)
    {
        this.currentEntry = BlogController.I.entries.Find(x => x.id == id);
        GC.I().lastReadedBlogEntryId = Mathf.Max(GC.I().lastReadedBlogEntryId, this.currentEntry.id);
        GC.I().Save();

        if (this.currentEntry.id == 1) //es el dl "mas info"
        {
            this.buttonMoreinfo.SetActive(false);
        }
        else
        {
            this.buttonMoreinfo.SetActive(true);
        }
        
        this.image.sprite = null;

        string[] texts = null;
        string price = InAppPurchasing.IsInitialized() ? InAppPurchasing.GetProductLocalizedData("subscription_s2").localizedPriceString : "-";

        if (LocalizationController.I.GetCurrentLang() == Languages.Spanish)
        {
            this.titleLabel.text = this.currentEntry.titleES;
            // RemoveEmptyEntries drops empty pieces. "A[IMAGE]B" gives ["A","B"], but "[IMAGE]B"
            // gives only ["B"], so B then goes into textLabel. Any piece after the second is not
            // shown.
            texts = this.currentEntry.textES.Split(new string[] { "[IMAGE]" }, System.StringSplitOptions.RemoveEmptyEntries);
        }
        else
        {
            this.titleLabel.text = this.currentEntry.titleEN;
            texts = this.currentEntry.textEN.Split(new string[] { "[IMAGE]" }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        this.textLabel.text = texts[0].Replace("[PRICE]", price);

        if (texts.Length > 1)
            this.text2Label.text = texts[1].Replace("[PRICE]", price);
        else
            this.text2Label.text = string.Empty;

        this.dateTimeLabel.text = this.currentEntry.publishDate;
        this.likesCountLabel.text = this.currentEntry.likes.ToString();

        // The heart icon has to be reset for every entry, because each entry has its own liked
        // state.
        this.SetLikeButton();

        // The sprite was cleared above, so the previous entry's picture does not stay visible
        // while this one downloads.
        StartCoroutine(LoadImageAsync());

        this.SetButtonsStatus();
        // The canvas is rebuilt before and after the scroll reset, so the position is applied to
        // the layout sized for the new text rather than the old text.
        Canvas.ForceUpdateCanvases();
        this.scrollRect.verticalNormalizedPosition = 1;
        Canvas.ForceUpdateCanvases();

        ServerController.I.SetBlogNewView(this.currentEntry.id, null, null);
    }

    public void SetLikeButton()
    {
        if (this.currentEntry.liked == 1)
        {
            this.heart.sprite = Resources.Load<Sprite>("Sprites/Buttons/Icons/iconLikeActive");
        }
        else
        {
            this.heart.sprite = Resources.Load<Sprite>("Sprites/Buttons/Icons/iconLikeInactive");
        }
    }

    /// <summary>
    /// The count and icon update at once. The button stays disabled until the server callback
    /// re-enables it, which prevents a second toggle while the request is pending. liked switches
    /// between 0 and 1, and likes moves by one with it.
    /// </summary>
    public void SetLike()
    {
        this.likeButton.interactable = false;
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick);

        if (this.currentEntry.liked == 0)
        {
            this.currentEntry.likes++;
            this.currentEntry.liked = 1;
        }
        else
        {
            this.currentEntry.likes--;
            this.currentEntry.liked = 0;
        }

        this.likesCountLabel.text = this.currentEntry.likes.ToString();
        this.SetLikeButton();

        ServerController.I.SetBlogNewLike(this.currentEntry.id, this.currentEntry.liked, delegate { this.likeButton.interactable = true; });
    }

    public void SubscribePressed()
    {
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick);
        LockWhileLoadController.Show(0, 1);
        // Buys the IAP product whose id is 4. The loading lock is hidden in both the success and
        // the failure callback.
        CashTransactionsController.I.BuyIAP(ProductController.I.productsIAP.Find(x => x.id == 4), delegate ()
            {
                LockWhileLoadController.Hide();
    
                ServerController.I.SetBlogNewSubscription(this.currentEntry.id, null, null);

                // After a successful purchase the offer panel is hidden straight away, without
                // waiting for PlayerController to report the subscription.
                this.topContent.gameObject.SetActive(false);
                ModalPanel choice3 = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
                ModalPanelDetails details = new ModalPanelDetails()
                {
                    title = GameObjectTranslator.i18n("Popup.Subscribed.Title"),
                    question = GameObjectTranslator.i18n("Popup.Subscribed.Text"),
                };

                details.button1Details = new EventButtonDetails()
                {
                    buttonTitle = GameObjectTranslator.i18n("Word.Ok"),
                };

                choice3.NewChoice(details);
            }, delegate
            {
                ModalPanel choice3 = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
                ModalPanelDetails details = new ModalPanelDetails()
                {
                    title = GameObjectTranslator.i18n("Popup.FailedPurchasingSubscription.Title"),
                    question = GameObjectTranslator.i18n("Popup.FailedPurchasingSubscription.Text"),
                };

                details.button1Details = new EventButtonDetails()
                {
                    buttonTitle = GameObjectTranslator.i18n("Word.Ok"),
                    buttonColor = BUTTON_COLOR.GOLD
                };

                choice3.NewChoice(details);

                LockWhileLoadController.Hide();
            });
    }

    /// <summary>
    /// The entry is captured before the download. If the player has navigated away by the time it
    /// finishes, the sprite is not applied, so a slow image cannot replace the picture of a newer
    /// entry.
    /// </summary>
    IEnumerator LoadImageAsync()
    {
        BlogEntry entry = this.currentEntry;
        WWW www = new WWW(entry.imageURL);
        yield return www;
        if (entry == this.currentEntry)
            this.image.sprite = Sprite.Create(www.texture, new Rect(0.0f, 0.0f, www.texture.width, www.texture.height), new Vector2(0, 0));
        www.Dispose();
    }

    public void GoPrivacyPolicy()
    {
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick);
        Application.OpenURL("http://studio.example/assets/lang/es/legal/privacyPolicy.php");
    }

    public void GoTermsOfService()
    {
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick);
        Application.OpenURL("http://studio.example/assets/lang/es/legal/serviceTerms.php");
    }

    public override void GoBack()
    {
        SceneLoader.I.Load("MainScene");
    }
}
