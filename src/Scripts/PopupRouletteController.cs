/*
 * Roulette popup in which a finished rewarded video spins a wheel for a weighted random prize.
 * Start labels each prize slot, found by id under the wheel, and stores its angle around the
 * wheel's center. It then polls ad availability every 0.2 s to turn the spin button on or off.
 * Spin picks a prize from cumulative chance ranges, rotates the wheel so that slot stops at the
 * top, and opens a reward popup. That popup's callback may ask for a store rating after larger
 * prizes and turns the close button back on.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using EasyMobile;
using EazyTools.SoundManager;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class PopupRouletteController : GenericPanelController
{

    public Button spinButton;
    public Image roulette;
    public Button closeButton;

    /// <summary>
    /// Maps a prize to an inclusive range [from, to] of the 0..999 roll, whose width equals the
    /// prize's chance.
    /// </summary>
    class RoulettePrizeChance
    {
        public int from, to;
        public RoulettePrize prize;
    }

    void Start()
    {
        foreach (RoulettePrize roulettePrize in Singleton<RouletteController>.I.roulettePrizes)
        {
            // The slot path is built from the prize id, so each prize id needs a child named Prize
            // plus that id under RouletteBg.
            string n = "PopupContainer/RouletteContainer/RouletteBg/Prize" + roulettePrize.id;
            GameObject prizeGo = transform.Find(n).gameObject;
            RoulettePrizeObject prizeGoComponent = prizeGo.GetComponent<RoulettePrizeObject>();
            prizeGoComponent.prize = roulettePrize.prize;
            prizeGoComponent.id = roulettePrize.id;


            Text text = prizeGo.GetComponentInChildren<Text>();

            // Values above 999 are shown in thousands using integer division. For example, 2500
            // becomes "2K" and 1999 becomes "1K".
            if (roulettePrize.prize.GetValue() > 999)
            {
                text.text = (roulettePrize.prize.GetValue() / 1000).ToString("D") + "K";
            }
            else
            {
                text.text =  roulettePrize.prize.GetValue().ToString();
            }

            // GetComponentInChildren checks the slot object itself before its children.
            Image icon = prizeGo.GetComponentInChildren<Image>();
            icon.sprite = roulettePrize.prize.GetSpriteIcon();

            //calcular angulo del prize
            Vector3 center = roulette.transform.position;
            Vector3 spot = prizeGo.transform.position;
            // Atan2 gives the slot's direction from the center in radians, counterclockwise from
            // +x, which is converted to degrees. Negative results are moved into 0..360. Example:
            // a slot straight above gives 90, a slot to the left gives 180, and a slot below gives
            // -90, which becomes 270.
            float angle = Mathf.Atan2(spot.y - center.y, spot.x - center.x) * 360.0f / (Mathf.PI * 2.0f);
            if (angle < 0.0f)
            {
                angle = angle + 360.0f;
            }
            prizeGoComponent.angle = angle;
        }
        // The first check runs at once, then every 0.2 s for the popup's lifetime.
        InvokeRepeating("CheckVideoAvailability", 0.0f, .2f);
    }

    //this check prevent call ads from spaming button
    //it should be called after ShowRewardVideo()
    void CheckVideoAvailability()
    {
        // A disabled close button means a spin is under way, so the spin button is not turned back
        // on until closing is allowed again.
        if (closeButton.interactable)
        {
            if(Singleton<AdsController>.I.isVideoRewardAvailable())
            {
                spinButton.interactable = true;
            }
            else
            {
                spinButton.interactable = false;

            }
        }
    }

    public void ShowVideoReward()
    {
        // The wheel spins only when the video result is Finished. Any other result leaves the
        // popup unchanged.
        Singleton<AdsController>.I.ShowRewardedVideo(HandleRewardedVideoResult, true);
    }

    void HandleRewardedVideoResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Spin();
        }
    }

    public void ShowVideoReward2()
    {
    }

    public void ShowVideoReward3()
    {
    }

    public void Spin()
    {
        // Both buttons are turned off for the whole spin. The reward popup's callback turns
        // closing back on, and the polling then restores the spin button.
        spinButton.interactable = false;
        closeButton.interactable = false;

        // Example of the cumulative ranges: chances 500, 300 and 200 give [0,499], [500,799] and
        // [800,999], so a roll of 650 picks the second prize. Every roll in 0..999 lands in a
        // range only when the chances add up to at least 1000.
        List < RoulettePrizeChance> prizesChance = new List < RoulettePrizeChance>();
        int count = 0;
        foreach (RoulettePrize roulettePrize in Singleton<RouletteController>.I.roulettePrizes)
        {
            RoulettePrizeChance prizeChance = new RoulettePrizeChance();
            prizeChance.prize = roulettePrize;
            prizeChance.from = count;
            count += roulettePrize.chance;
            prizeChance.to = count - 1;
            prizesChance.Add(prizeChance);
        }
        // The generator is reseeded from the frame count before every spin.
        UnityEngine.Random.InitState(Time.frameCount); //vitar el Seed aleatorio de mierda
        int randResult = UnityEngine.Random.Range(0,1000);

        RoulettePrize finalPrize = prizesChance.Find(x => x.from <= randResult && x.to >= randResult).prize;
        string n = "PopupContainer/RouletteContainer/RouletteBg/Prize" + finalPrize.id;
        GameObject prizeGo = transform.Find(n).gameObject;
        RoulettePrizeObject prizeGoComponent = prizeGo.GetComponent<RoulettePrizeObject>();

        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUISpinRouletteClick);

        //Random Num (3,4 Laps)
        int randNum = UnityEngine.Random.Range(3, 5);

        //Multipliy (randNum * RealMaxDegress) + FixOrientation - ActualPrizeOfset;
        float endAngle = (randNum * 360) + (90 - prizeGoComponent.angle);

        // endAngle is 3 or 4 full laps (Range excludes 5) times 360, plus 90 minus the slot angle.
        // That brings the slot to 90°, the top. Example: a slot at 30° with 3 laps gives 1080 + 60
        // = 1140.
        float durationAnimation = 2.7f;

        // Order of the sequence: a 0.5 s pause, the tick sound, the 2.7 s OutCubic rotation, a 1 s
        // pause, then the reward popup. FastBeyond360 makes the wheel turn every lap instead of
        // taking the shortest path.
        Sequence sequenceSpin = DOTween.Sequence();
        sequenceSpin.AppendInterval(0.5f);

        sequenceSpin.AppendCallback(() =>
                {
                    Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUISpinRouletteTicks);
                });


        //Run Seq
        sequenceSpin.Append(roulette.transform.DOLocalRotate(new Vector3(0, 0, endAngle), durationAnimation, RotateMode.FastBeyond360)
        .SetEase(Ease.OutCubic));
        sequenceSpin.AppendInterval(1.0f);

        sequenceSpin.AppendCallback(()=>
        {
            PopupRewardController.CreateWithReward(finalPrize.prize, TRANSACTION_TYPE.ROULETTE_REWARD, GameObjectTranslator.i18n("Word.Roulette"),
            () =>
            {

                // A rating is requested only after a prize of at least 2 diamonds or 200 coins,
                // and only while some network is reachable.
                if (finalPrize.prize.Diamonds >= 2 || finalPrize.prize.Coins >= 200)
                {
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        //rate popup
                        EasyMobile.StoreReview.RequestRating(GetLocalizedRatingStrings(), RatingCallback);
                    }
                }

                closeButton.interactable = true;
                return;
            });
        });
    }

    /// <summary>
    /// Nine localized strings, passed in the order the RatingDialogContent constructor takes them.
    /// </summary>
    private RatingDialogContent GetLocalizedRatingStrings()
    {
        return new RatingDialogContent(
            GameObjectTranslator.i18n("Rate.Dialog.Title"),
            GameObjectTranslator.i18n("Rate.Dialog.Message"),
            GameObjectTranslator.i18n("Rate.Dialog.LowRatingMessage"),
            GameObjectTranslator.i18n("Rate.Dialog.HighRatingMessage"),
            GameObjectTranslator.i18n("Rate.Dialog.PostponeButtonLabel"),
            GameObjectTranslator.i18n("Rate.Dialog.RefuseButtonlabel"),
            GameObjectTranslator.i18n("Rate.Dialog.RateButtonLabel"),
            GameObjectTranslator.i18n("Rate.Dialog.CancelButtonLabel"),
            GameObjectTranslator.i18n("Rate.Dialog.FeedbackButtonLabel")
        );
    }


    private void RatingCallback(StoreReview.UserAction action)
    {
        // Choosing Rate grants a Price(0, 20) thank-you reward. Feedback opens an input modal
        // whose send button passes the typed text to SendFeedbackToServer. Any other action does
        // nothing.
        if (action == StoreReview.UserAction.Rate)
        {
            PopupRewardController.CreateWithReward(new Price(0, 20), TRANSACTION_TYPE.RATE_GAME_REWARD, GameObjectTranslator.i18n("Rate.ThanksForRate"));
        }
        if (action == StoreReview.UserAction.Feedback)
        {
            ModalPanel modalPanel = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
            ModalPanelDetails modalPanelDetails = new ModalPanelDetails
            {
                title = GameObjectTranslator.i18n("Popup.RateNegative.Title"),
                question = GameObjectTranslator.i18n("Popup.RateNegative.Text"),
                showInput = true

            };

            modalPanelDetails.button1Details = new EventButtonDetails
            {
                buttonTitle = GameObjectTranslator.i18n("Word.Send"),
                buttonColor = BUTTON_COLOR.GOLD,
                actionWithInputValue = SendFeedbackToServer
            };

            modalPanel.NewChoice(modalPanelDetails);
        }
    }

    private void SendFeedbackToServer(string feedbackText)
    {
        // The thank-you reward is granted before the request is sent, so it does not depend on the
        // server's answer. Errors are only logged.
        PopupRewardController.CreateWithReward(new Price(0, 20), TRANSACTION_TYPE.RATE_GAME_REWARD, GameObjectTranslator.i18n("Rate.ThanksForRate"));

        // One line per device property, sent to the server together with the player's text.
        string appMetaInfoFeedBackRequest =
           "Type: " + SystemInfo.deviceType +
           "\nModel: " + SystemInfo.deviceModel +
           "\nName: " + SystemInfo.deviceName +
           "\nSO: " + SystemInfo.operatingSystem +
           "\nProcessor: " + SystemInfo.processorType +
           "\nCPU Hz: " + SystemInfo.processorFrequency +
           "\nCores: " + SystemInfo.processorCount +
           "\n";

        Singleton<ServerController>.I.SendFeedback(appMetaInfoFeedBackRequest, feedbackText, null, (error) => {
            Debug.Log(error);
        });
    }
}
