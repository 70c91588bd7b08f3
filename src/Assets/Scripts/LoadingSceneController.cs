/*
 * Runs the loading screen between launch and the main scene. Start loads the local save unless
 * forceLoadGame is "true", then either plays the intro with nick entry or goes straight to
 * LoadGameStep. When offline, LoadGameStep loads MainScene from the local save; otherwise it logs
 * in, and OnLoginOk applies the server's data. OnLoginOk then either downloads the game
 * (OnLoadGameOk) or uploads the local one (OnSaveGameOk), and both of those load MainScene. The
 * progress bar is set at fixed points (5, 10, 15, 30, 35, 45, 50), and AsynchronousLoad fills it
 * from 50 to 100.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using UnityStandardAssets.ImageEffects;
using Spine.Unity;
using Spine;
using DG.Tweening.Core;
using EazyTools.SoundManager;
using UnityEngine.Advertisements;

public class LoadingSceneController : MonoBehaviour 
{
    [Header("Intro")]
    public Image mimitosLogo2;
    public ProgressBar progressBar;
    public Text dotsText;

    public GameObject introCanvas;
    public GameObject loadingCanvas;

    [Header("AcordionPopupElements")]
    public GameObject popupAdopt;
    public SkeletonAnimation popupAnimation;
    public SkeletonAnimation popupIntro;
    public InputField textInput;
    public Text errorLabel;
    public Button setNickButton;
    public Image blackFront;

    private int audioID;

    private Audio audio;

	void Start() 
    {
        // When forceLoadGame is "true", the local save is not read here, and OnLoginOk later loads
        // the game from the server instead.
        if (Singleton<SceneLoader>.I.GetParam("forceLoadGame") != "true")
        {
            Singleton<GameController>.I.Load();
        }

        SM.I();
        Singleton<AudioController>.I.Initialize();

        // On a first run, the intro plays and the tutorial is reset to its initial step; otherwise
        // loading starts at once.
        if (!GC.I().introViewed)
        {
            LoadIntroStep();

            GC.I().currentTutorialStep = GameController.TUTORIAL_STEP.STEP_000_INITIAL;
        }
        else
        {
            LoadGameStep();
        }
	}

    void LoadIntroStep()
    {
        introCanvas.SetActive(true);
        Sequence schooseScreenTime = DOTween.Sequence();

        schooseScreenTime.AppendInterval(0.3f);
        schooseScreenTime.AppendCallback(() => {
            SoundManager.PlayMusic(Singleton<AudioController>.I.introMusicBackground, false, true);
        });

        // The four intro clips are queued back to back on track 0 with no delay between them.
        popupIntro.AnimationState.SetAnimation(0, "intro1", false);
        popupIntro.AnimationState.AddAnimation(0, "intro2", false, 0);
        popupIntro.AnimationState.AddAnimation(0, "intro3", false, 0);
        popupIntro.AnimationState.AddAnimation(0, "intro4", false, 0);

        // Complete fires for every finished clip on the track, so the name check runs the popup
        // sequence only after intro4. The adopt popup and its music start 0.5 s later, and the
        // popup skeleton starts 1.4 s after that, playing popup once and then looping popup_idle.
        popupIntro.state.Complete += delegate(TrackEntry trackEntry)
        {
            if (trackEntry.Animation.Name == "intro4")
            {
                Sequence popupTween = DOTween.Sequence();

                popupTween.AppendInterval(0.5f);
                popupTween.AppendCallback(() => {
                    popupAdopt.gameObject.SetActive(true);
                    popupAdopt.GetComponent<CanvasGroup>().DOFade(1f, 0.4f);
                    SoundManager.PlayMusic(Singleton<AudioController>.I.introMusicBackgroundAdopt, 1f, true, true, 0f, 1f, 1f);
                });

                popupTween.AppendInterval(1.4f);
                popupTween.AppendCallback(() => {
                    popupAnimation.gameObject.SetActive(true);
                    popupAnimation.AnimationState.SetAnimation(0, "popup", false);
                    popupAnimation.AnimationState.AddAnimation(0, "popup_idle", true, 0);
                });
            }            
        };
    }

    public void SetNickButtonPressed()
    {
        // Apostrophes are stripped before validation, and the stripped text is written back into
        // the field.
        textInput.text = textInput.text.Replace("'", string.Empty);

        // An empty field is accepted as well as a valid nick. It becomes the nick "Shibo" below.
        if (validateNick(textInput.text) || textInput.text == string.Empty) //En cas de que el resultat sigui valid o estigui buit
        {
            Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
            // Disabling the button stops a second press from starting another fade. After the 2.4
            // s fade to black, music stops, the nick and introViewed are stored, loading begins
            // and the cover fades out over 0.3 s.
            setNickButton.interactable = false;
            blackFront.GetComponent<Image>().DOFade(1, 2.4f).OnComplete(() => {
                SoundManager.StopAll();
                Singleton<PlayerController>.I.Nick = textInput.text == string.Empty ? "Shibo" : textInput.text;
                GC.I().introViewed = true;
                LoadGameStep();
                blackFront.GetComponent<Image>().DOFade(0, 0.3f);
            });
        }
        else //En cas que el resultat no sigui valid
        {
            // For an invalid nick, a failure sound plays and the error label is shown for 3.4 s in
            // total (0.2 s in, 3 s hold, 0.2 s out). The button stays enabled so the player can
            // try again.
            Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClickFail);
            //Fem parpallejar el text del error
            Sequence parpalleigError = DOTween.Sequence();
            parpalleigError.Append(errorLabel.DOFade(1, 0.2f));
            parpalleigError.AppendInterval(3f);
            parpalleigError.Append(errorLabel.DOFade(0, 0.2f));
        }
    }

    /// <summary>
    /// Returns true only for a nick of 3 to 15 characters that contains none of the listed
    /// substrings. For example, "ab" fails on length, "name@x" fails on "@", and "Shibo" passes. An
    /// empty string always fails here, which is why the caller accepts it separately.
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

    void LoadGameStep()
    {
        introCanvas.SetActive(false);
        loadingCanvas.SetActive(true);

        // After 0.15 s, the logo rotates back to zero with an elastic ease over 2.2 s and scales
        // to 1.
        Sequence waitTime = DOTween.Sequence();
        waitTime.AppendInterval(0.15f);
        waitTime.AppendCallback(() => {
            mimitosLogo2.transform.DOLocalRotate(new Vector3(0, 0, 0), 2.2f).SetEase(Ease.OutElastic, 1.3f);
            mimitosLogo2.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
        });

        dotsText.text = string.Empty;

        // Adds a dot every 0.3 s and clears the text when it reaches four dots, so it shows ".",
        // "..", "..." and then empty. SetLoops(-1) repeats this until AsynchronousLoad clears all
        // tweens.
        Sequence dotsSequence = DOTween.Sequence();
        dotsSequence.AppendCallback(() => {
            dotsText.text = dotsText.text + ".";
            if (dotsText.text == "....")
            {
                dotsText.text = string.Empty;
            }
        });
        dotsSequence.AppendInterval(0.3f).SetLoops(-1);

        // Background loading runs at low priority until AsynchronousLoad lets the scene activate
        // and restores Normal.
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        progressBar.InstantProgressSet(5);

        PushNotificationController.InitPushNotificationService();

        Singleton<EventController>.I.ResetSingleton();

        progressBar.InstantProgressSet(10);

        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");

        // Offline, the game can only continue from the local save. On a first load, or when the
        // stored save version differs from the current one, a modal with only a Retry button
        // reloads this scene.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (Singleton<GameController>.I.firstLoad || PlayerPrefs.GetInt("REALSaveGameVersion") != GamePersistController.REALSaveGameVersion)
            {
                ModalPanel modal = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
                ModalPanelDetails details = new ModalPanelDetails
                {
                    title = "Popup.NotConnection.Title".i18n(),
                    question = "Popup.NotConnection.Text".i18n(),
                    hideCloseButton = true,
                    button1Details = new EventButtonDetails()
                    {
                        buttonTitle = "Word.Retry".i18n(),
                        action = () =>
                        {
                            Singleton<SceneLoader>.I.Load("LoadingScene");
                        }
                    }
                };
                modal.NewChoice(details);
            }
            else
            {
                progressBar.InstantProgressSet(50);

                // Start loading the scene
                StartCoroutine(AsynchronousLoad("MainScene"));
            }
        }
        else
        {
            // Online starts record the current save version, which a later offline start compares
            // against.
            PlayerPrefs.SetInt("REALSaveGameVersion", GamePersistController.REALSaveGameVersion);
            PlayerPrefs.Save();
            progressBar.InstantProgressSet(15);

            // A login error shows the maintenance modal, whose Retry reloads LoadingScene; a
            // successful login continues in OnLoginOk.
            Singleton<ServerController>.I.Login(OnLoginOk, (string error) =>
            {
                Debug.LogError("ERROR: " + error + "\n" + Environment.StackTrace.ToString());

                ModalPanel modal = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
                ModalPanelDetails details = new ModalPanelDetails
                {
                    title = "SERVERS ON MAINTENANCE".i18n(),
                    question = "PLEASE TRY TO CONNECT LATER.".i18n(),
                    hideCloseButton = true,
                    button1Details = new EventButtonDetails()
                    {
                        buttonTitle = "Word.Retry".i18n(),
                        action = () =>
                        {
                            Singleton<SceneLoader>.I.Load("LoadingScene");
                        }
                    }
                };

                modal.NewChoice(details);
            });
        }
    }

    /// <summary>
    /// Waits one frame, then loads the scene with activation held back. DOTween.Clear kills every
    /// running tween, including the looping dots, before the switch.
    /// </summary>
    IEnumerator AsynchronousLoad(string scene)
    {
        yield return null;
        
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        ao.allowSceneActivation = false;
        DOTween.Clear();

        while (!ao.isDone)
        {
            // While activation is held, Unity stops progress at 0.9, so dividing by 0.9 maps it to
            // 0..1 and the bar to 50..100. For example, progress 0.45 gives 50 + 0.5 × 50 = 75.
            progressBar.InstantProgressSet(50 + Mathf.Clamp01((ao.progress) / 0.9f) * 50);

            // Once loading reaches 0.9, activation is allowed after a 0.2 s delay, which shows the
            // full bar before the scene switches.
            if (ao.progress == 0.9f)
            {
                DOVirtual.DelayedCall(0.2f, () => 
                {
                    ao.allowSceneActivation = true;
                    Application.backgroundLoadingPriority = ThreadPriority.Normal;
                });
            }

            yield return null;
        }
    }

    /// <summary>
    /// Parses the login reply and copies settings, server time, remote log level, the daily event
    /// id and the initial pack date window into GameController. Both dates must match yyyy-MM-dd
    /// HH:mm:ss, otherwise ParseExact throws.
    /// </summary>
    void OnLoginOk(string result)
    {
        progressBar.InstantProgressSet(30);

        var N = JSONNode.Parse (result);

        Singleton<GameController>.I.ManageSettings(N["settings"]);

        Singleton<GameController>.I.serverTime = N["serverTime"].AsInt;
        Singleton<GameController>.I.remoteLogLevel = (LOG_TYPE)N["player"]["remoteLogLevel"].AsInt;

        Singleton<GameController>.I.idDailyEvent = N["currentDailyEvent"]["id"].AsInt;

        DateTime initialPackDateFromValue = DateTime.ParseExact(N["player"]["initialPackDateFrom"], "yyyy-MM-dd HH:mm:ss", null);
        Singleton<GameController>.I.initialPackDateFrom = initialPackDateFromValue;

        DateTime initialPackDateToValue = DateTime.ParseExact(N["player"]["initialPackDateTo"], "yyyy-MM-dd HH:mm:ss", null);
        Singleton<GameController>.I.initialPackDateTo = initialPackDateToValue;
        // The banner URL is cleared first and then set by each active news item with a non-empty
        // imageUrl. The last such item in the array wins, and with none the URL stays null.
        GC.I().imageBannerNewsURL = null;

        var updateNewsBlock = N["updateNews"];
        foreach (JSONNode item in updateNewsBlock.AsArray)
        {
            if (item["active"].AsBool == true)
            {
                if (item["imageUrl"] != string.Empty)
                {
                    Debug.Log(item["imageUrl"]);
                    GC.I().imageBannerNewsURL = item["imageUrl"];
                    Debug.Log("image new Products URL = " + GC.I().imageBannerNewsURL);

                }
            }

        }

        Debug.Log("IMAGE = " + GC.I().imageBannerNewsURL);

        // saveDate is only replaced when lastConnection is non-empty; otherwise it keeps its
        // earlier value.
        if (N["player"]["lastConnection"] != string.Empty)
        {
            Singleton<GameController>.I.saveDate = DateTime.ParseExact(N["player"]["lastConnection"], "yyyy-MM-dd HH:mm:ss", null);
        }

        GamePersistController.LoadGameConfigFromServer(N);

        Singleton<DailyMissionController>.I.ManageDailyMission();

        Singleton<PlayerController>.I.id = N["player"]["id"].AsInt;

        // On a first load, the player is given the default products before the game is synced.
        if (Singleton<GameController>.I.firstLoad)
        {
            Singleton<PlayerController>.I.BuyDefaultProducts();
        }

        progressBar.InstantProgressSet(35);

        // The server copy is loaded when the server sets forceSyncronizeGame to 1 or the scene was
        // opened with forceLoadGame; otherwise the local game is uploaded. Errors on either path
        // are logged.
        if (N["player"]["forceSyncronizeGame"].AsInt == 1 || Singleton<SceneLoader>.I.GetParam("forceLoadGame") == "true")
        {
            Singleton<ServerController>.I.LoadGame(OnLoadGameOk, (string error) =>
            {
                Debug.LogError("ERROR: " + error + "\n" + Environment.StackTrace.ToString());
            });
        }
        else
        {
            Singleton<ServerController>.I.SaveGameOnCloud(OnSaveGameOk, (string error) =>
            {
                Debug.LogError("ERROR: " + error + "\n" + Environment.StackTrace.ToString());
            });
        }

        // Registers for push notifications. IdsAvailable receives the user id and push token and
        // stores them on the player.
        OneSignal.RegisterForPushNotifications();
        OneSignal.IdsAvailable(IdsAvailable);

        GC.I().Save();
    }

    void IdsAvailable(string userID, string pushToken)
    {
        Singleton<PlayerController>.I.pushToken = pushToken;
        Singleton<PlayerController>.I.pushUserId = userID;
    }

    /// <summary>
    /// Marks all elements as exported, then applies the server state. LifeCycleController advances
    /// the game from saveDate before the local save and the MainScene load.
    /// </summary>
    void OnLoadGameOk(string result)
    {
        Singleton<GameController>.I.MarkAllElementsAsExported();

        progressBar.InstantProgressSet(45);

        var N = JSONNode.Parse(result);

        GamePersistController.LoadGameStatusFromServer(N);

        Singleton<LifeCycleController>.I.ForwardFromSaveDate(Singleton<GameController>.I.saveDate, true);

        Singleton<GameController>.I.Save();

        progressBar.InstantProgressSet(50);

        StartCoroutine(AsynchronousLoad("MainScene"));
        
    }

    /// <summary>
    /// The upload succeeded, so elements are marked exported and saved locally before MainScene
    /// loads.
    /// </summary>
    void OnSaveGameOk(string result)
    {
        progressBar.InstantProgressSet(45);

        Singleton<GameController>.I.MarkAllElementsAsExported();

        Singleton<GameController>.I.Save();

        progressBar.InstantProgressSet(50);
        StartCoroutine(AsynchronousLoad("MainScene"));
    }
}
