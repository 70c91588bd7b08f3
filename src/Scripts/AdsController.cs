/*
 * Wraps Unity Ads for one interstitial placement and one rewarded placement. An interstitial is
 * skipped for no-ads or subscribed players, within minTimeBetweenAds of the last ad, or when the
 * placement is not ready. Show stamps lastAdTime when the ad reports its result and then passes
 * that result on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class AdsController : Singleton<AdsController> {
    const string interstitialPlacement = "video";
    const string rewardedVideoPlacement = "rewardedVideo";
    /// <summary>
    /// Starts at 0, so no interstitial shows until Time.time reaches minTimeBetweenAds. With a
    /// minimum of 60, a request at 30 s is skipped because 30 - 0 &lt; 60.
    /// </summary>
    float lastAdTime;

    public bool isVideoRewardAvailable() {
        return Advertisement.IsReady(rewardedVideoPlacement);
    }

    //always answers: the game goes on in the callback
    public void ShowIntersitial(UnityAction<ShowResult> callback) {
        if (PlayerController.I.noAds || PlayerController.I.subscribed
            || Time.time - lastAdTime < GC.I().minTimeBetweenAds || !Advertisement.IsReady(interstitialPlacement)) {
            callback(ShowResult.Skipped);
            return;
        }
        Show(interstitialPlacement, callback);
    }

    //freeForSubscribers: subscribers get the reward without watching
    public void ShowRewardedVideo(UnityAction<ShowResult> callback, bool freeForSubscribers = false) {
        // Without freeForSubscribers, subscribers are shown the video like anyone else.
        if (freeForSubscribers && (PlayerController.I.noAds || PlayerController.I.subscribed)) {
            callback(ShowResult.Finished);
            return;
        }
        Show(rewardedVideoPlacement, callback);
    }

    void Show(string placement, UnityAction<ShowResult> callback) {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) => {
            // The time is stamped on every result, Skipped and Failed included, so each one
            // restarts the interstitial gap.
            lastAdTime = Time.time;
            callback(result);
        };
        Advertisement.Show(placement, options);
    }
}
