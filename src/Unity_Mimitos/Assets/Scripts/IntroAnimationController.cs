/*
 * Plays the intro on this object's skeleton, collects the player's nick and then hands over to
 * LoadingScene. Awake loads the save; if the intro was already viewed, it loads LoadingScene at
 * once and sets goToLoadingScene so Start skips the animation. Otherwise the four intro clips play
 * in sequence, and the adopt popup appears after intro4. A valid or empty nick fades the screen to
 * black, stores the nick (empty becomes "Shibo"), marks the intro as viewed and loads
 * LoadingScene.
 */
using System;
using System.CodeDom.Compiler;
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EazyTools.SoundManager;
using UnityEngine.EventSystems;

public class IntroAnimationController : MonoBehaviour 
{
    [Header("AcordionPopupElements")]
    public GameObject popupAdopt;
    public SkeletonAnimation popupAnimation;
    public InputField textInput;
    public Text errorLabel;
    public Button setNickButton;
    public Image blackFront;
    /// <summary>
    /// Set only by Awake. Start checks it so no intro animation is queued while the scene is being
    /// left.
    /// </summary>
    public bool goToLoadingScene = false;

    void Awake()
    {
        Singleton<GameController>.I.Load();

        if (GC.I().introViewed)
        {
            goToLoadingScene = true;
            Singleton<SceneLoader>.I.Load("LoadingScene", null, false);
        }
    }

	void Start () 
    {
        if (goToLoadingScene)
            return;
        
		GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "intro1", false);
		GetComponent<SkeletonAnimation>().AnimationState.AddAnimation(0, "intro2", false, 0);
        GetComponent<SkeletonAnimation>().AnimationState.AddAnimation(0, "intro3", false, 0);
        GetComponent<SkeletonAnimation>().AnimationState.AddAnimation(0, "intro4", false, 0);


		// The handler runs for every completed clip, so only the end of intro4 starts the popup.
		// After 0.5 s the popup fades in over 0.4 s, and 1.4 s later its skeleton plays popup once
		// and then loops popup_idle.
		GetComponent<SkeletonAnimation>().state.Complete += delegate(TrackEntry trackEntry) 
        {
			if (trackEntry.Animation.Name == "intro4") 
            {
				Sequence popupTween = DOTween.Sequence();

				popupTween.AppendInterval(0.5f);
				popupTween.AppendCallback(() => 
				{
					popupAdopt.gameObject.SetActive(true);
                    popupAdopt.GetComponent<CanvasGroup>().DOFade(1f, 0.4f);
				});

				popupTween.AppendInterval(1.4f);
				popupTween.AppendCallback(() => 
				{
					popupAnimation.gameObject.SetActive(true);

					popupAnimation.AnimationState.SetAnimation(0, "popup", false);
					popupAnimation.AnimationState.AddAnimation(0, "popup_idle", true, 0);
				});
			}
		};
	}

    public void SetNickButtonPressed()
    {
        // Apostrophes are stripped from the field's text before it is validated.
        textInput.text = textInput.text.Replace("'", string.Empty);

        if (validateNick(textInput.text) || textInput.text == string.Empty) //En cas de que el resultat sigui valid o estigui buit
        {
            // The button is disabled so a second press cannot start another fade. The nick and
            // introViewed flag are only stored after the 2.4 s fade to black completes.
            setNickButton.interactable = false;
            blackFront.GetComponent<Image>().DOFade(1, 2.4f).OnComplete(() => 
            {
                Singleton<PlayerController>.I.Nick = textInput.text == string.Empty ? "Shibo" : textInput.text;
                GC.I().introViewed = true;

                Singleton<SceneLoader>.I.Load("LoadingScene", null, false);
            });
        }
        else //En cas que el resultat no sigui valid
        {
            //Fem parpallejar el text del error
            errorLabel.text = "NICK INVÁLIDO, DEBE TENER MÁS DE 3 CARÁCTERES Y NO PUEDE CONTENER CARÁCTERES EXTRAÑOS.";            
            // The error label fades in over 0.2 s, stays for 3 s and fades out over 0.2 s. The
            // button stays enabled for another try.
            Sequence parpalleigError = DOTween.Sequence();
            parpalleigError.Append(errorLabel.DOFade(1, 0.2f));
            parpalleigError.AppendInterval(3f);
            parpalleigError.Append(errorLabel.DOFade(0, 0.2f));
        }
    }

    /// <summary>
    /// Accepts only 3 to 15 characters with none of the listed substrings. For example, "abc"
    /// passes and "a;b" fails. An empty nick fails here, which is why the caller accepts it
    /// separately.
    /// </summary>
    bool validateNick(string nick)
    {
        string[] stringsDePayas =
        {
            "--",
            ";--",
            ";",
            "/*",
            "*/",
            "@@",
            "@"
        };

        //Check que el username estigui entre 3 i 15 caràcters de llargada
        if (nick.Length < 3 || nick.Length > 15)
            return false;

        //Check si conte un string de pajas
        foreach (string item in stringsDePayas)
        {
            if (nick.Contains(item))
                return false;
        }

        return true;
    }
}
