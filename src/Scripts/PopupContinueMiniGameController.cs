/*
 * Shows the continue-or-game-over popup for a minigame. Load picks the layout from the attempt
 * number: a rewarded-video offer, a paid continue or a plain game-over screen. While the countdown
 * runs, Update drains a fill image and calls GameOver when it empties. Paying, or finishing the
 * video, goes through HidePanel, which fades out, invokes the continue callback and destroys the
 * popup. Declining, a skipped video or a timeout goes through GameOver, which destroys the popup
 * and invokes the game-over callback. The stop flag freezes the countdown once the player acts or
 * no continue is offered.
 */
using System;
using DG.Tweening;
using EasyMobile;
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.UI;

public class PopupContinueMiniGameController : GenericPanelController {
    public GameObject payButtonGO;
    public GameObject watchButtonGO;
    public GameObject gameOverButtonGO;
    public GameObject innerPanel;
    public GameObject gameOverImage;
    public Image fillerImage;
    public Image timerTickerImage;
    public GameObject timerContainer;
    public GameObject questionContainer;

    public int continueTime = 5;
    public Price continuePrice;
    public Text priceLabel;
    public Text gameOverReasonText;
    bool stop = false;
    UnityEngine.Events.UnityAction OnGameOver;
    UnityEngine.Events.UnityAction OnPayForContinue;

    public static void Load(int attempt, UnityEngine.Events.UnityAction onPayForContinue, UnityEngine.Events.UnityAction onGameOver, string gameOverReason) {
        // Instantiate the popup prefab
        var modalInstance = Instantiate(Resources.Load("Prefabs/MiniGames/_PopupContinueMiniGame")) as GameObject;
        // We keep a reference to the script for its methods
        PopupContinueMiniGameController popupInstance = modalInstance.GetComponent<PopupContinueMiniGameController>();
        popupInstance.OnGameOver = onGameOver;
        popupInstance.OnPayForContinue = onPayForContinue;
        // The cost doubles from the third attempt: attempts 1 and 2 give 1, attempt 3 gives 2,
        // attempt 4 gives 4. From attempt 4 on, the game-over branch below applies, so that cost
        // is never offered.
        popupInstance.continuePrice = new Price(0, attempt <= 2 ? 1 : (int)Mathf.Pow(2, attempt-2));

        modalInstance.transform.SetParent(GameObject.Find("ModalCanvas").GetComponent<Transform>(), false);
        popupInstance.fillerImage.fillAmount = 1;

        popupInstance.gameOverReasonText.text = gameOverReason;

        // Below attempt 4, the first attempt offers a video if one is available. Otherwise the
        // player pays if they have enough diamonds, or sees game over if they don't.
        if(attempt < 4) {
            if(attempt == 1 && AdsController.I.isVideoRewardAvailable()) {
                popupInstance.payButtonGO.SetActive(false);
                popupInstance.watchButtonGO.SetActive(true);
                popupInstance.gameOverButtonGO.SetActive(false);
                popupInstance.questionContainer.SetActive(true);
                popupInstance.timerContainer.SetActive(true);
                popupInstance.gameOverImage.SetActive(false);
            } else {
                if(PlayerController.I.Diamonds >= popupInstance.continuePrice.Diamonds) {// User has continues, but it needs to pay to continue
                    popupInstance.payButtonGO.SetActive(true);
                    popupInstance.priceLabel.text = popupInstance.continuePrice.GetValue().ToString();
                    popupInstance.watchButtonGO.SetActive(false);
                    popupInstance.gameOverButtonGO.SetActive(false);
                    popupInstance.questionContainer.SetActive(true);
                    popupInstance.timerContainer.SetActive(true);
                    popupInstance.gameOverImage.SetActive(false);
                } else {// User doesn't have continues
                    // Setting stop keeps Update from running the countdown, because this layout
                    // has no timer or continue button.
                    popupInstance.stop = true;
                    popupInstance.questionContainer.SetActive(false);
                    popupInstance.timerContainer.SetActive(false);
                    popupInstance.payButtonGO.SetActive(false);
                    popupInstance.watchButtonGO.SetActive(false);
                    popupInstance.gameOverButtonGO.SetActive(true);
                    popupInstance.gameOverReasonText.gameObject.SetActive(true);
                    popupInstance.gameOverImage.SetActive(true);
                    popupInstance.gameOverReasonText.text = gameOverReason;
                    
                    // The inner panel grows by 200 units in height to make room for the game-over
                    // image and reason text.
                    Vector2 newSize = popupInstance.innerPanel.GetComponent<RectTransform>().sizeDelta + new Vector2(0, (500 - 300));
                    popupInstance.innerPanel.GetComponent<RectTransform>().sizeDelta = newSize;
                }
            }
        } else {// Attempt >= 4
            SoundManager.I.PlaySound(AudioController.I.sfxMinigameGameOver); 
            popupInstance.stop = true;
            popupInstance.questionContainer.SetActive(false);
            popupInstance.timerContainer.SetActive(false);
            popupInstance.payButtonGO.SetActive(false);
            popupInstance.watchButtonGO.SetActive(false);
            popupInstance.gameOverButtonGO.SetActive(true);
            popupInstance.gameOverReasonText.gameObject.SetActive(true);
            popupInstance.gameOverImage.SetActive(true);
            Vector2 newSize = popupInstance.innerPanel.GetComponent<RectTransform>().sizeDelta + new Vector2(0, (500 - 300));
            popupInstance.innerPanel.GetComponent<RectTransform>().sizeDelta = newSize;
        }

        modalInstance.SetActive(true);
    }

    void Update() {
        if(stop) {return;}
        // The fill starts at 1 and loses 1/continueTime per second. With continueTime 5 it empties
        // after about 5 seconds.
        fillerImage.fillAmount -= (1.0f/continueTime) * Time.deltaTime;
        if(fillerImage.fillAmount <= 0) {
            // Only the continue button that is visible is disabled, so it can't be pressed in the
            // frame the countdown ends.
            if(payButtonGO.activeInHierarchy) {
                payButtonGO.GetComponent<Button>().interactable = false;
            } else {
                watchButtonGO.GetComponent<Button>().interactable = false;
            }
            GameOver();
        }
    }

    /// <summary>
    /// ClosePanel only queues the destroy, so OnGameOver still runs. OnGameOver must be set, which
    /// Load does.
    /// </summary>
    public void GameOver() {
        SoundManager.I.PlaySound(AudioController.I.sfxUIButtonBackClick); 
        ClosePanel();
        OnGameOver();
    }

    public void OnContinuePayingClick() {
        SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick); 
        // Stopping the countdown first keeps the timeout from also calling GameOver during the
        // fade.
        stop = true;
        CashTransactionsController.I.MakeBuyTransaction(TRANSACTION_TYPE.CONTINUE_MINIGAME, continuePrice);
        HidePanel();
    }

    /// <summary>
    /// This shared continue path fades out over 0.15 seconds, then invokes OnPayForContinue and
    /// destroys the popup. It serves both the paid continue and the finished video. currentLayer is
    /// cleared at once, before the fade ends.
    /// </summary>
    public override void HidePanel() {
        base.gameObject.GetComponent<CanvasGroup>().DOFade(0, .15f).OnComplete(() => {
            OnPayForContinue();
            ClosePanel();
        });
        GenericPanelController.currentLayer = null;
    }

    /// <summary>
    /// Destroys the popup directly and skips the base panel's own closing behaviour.
    /// </summary>
    public override void ClosePanel() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Both orientation branches do the same thing: stop the countdown and request a rewarded video
    /// with HandleRewardedVideoResult as its handler.
    /// </summary>
    public void OnContinueWatchingVideoClick() {
        if(Screen.orientation.Equals(ScreenOrientation.LandscapeLeft)) {
            SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick); 
            stop = true;
            AdsController.I.ShowRewardedVideo(HandleRewardedVideoResult);
        } else {
            SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick); 
            stop = true;
            AdsController.I.ShowRewardedVideo(HandleRewardedVideoResult);
        }
    }

    void HandleRewardedVideoResult(UnityEngine.Advertisements.ShowResult result) {
        // Only a fully watched video grants the continue. A skipped or failed video ends the game.
        if(result == UnityEngine.Advertisements.ShowResult.Finished) {
            HidePanel();
        } else {
            GameOver();
        }
    }
}
