/*
 * Shows a once-per-second countdown on a UI text for one of three timers: the daily ranking, the
 * daily mission or the subscriber prize. When a clock image is set, it also rotates that image
 * forever in ticks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using System.Linq;

public class TimerController : MonoBehaviour
{
    public enum TIMER_TYPE
    {
        DAILY_RANKING,
        DAILY_MISSION,
        SUBSCRIBER_PRIZE
    }
    public TIMER_TYPE timerType;
    public Image clockBar;
    public Text timer;
    public string readyText;
    public string prefixText;
    public bool inverseCount = false;
    int fromTime;
    public bool shortFormat;

    public void Start()
    {
        // Baseline for the default case, which shows the seconds elapsed since Start, truncated to
        // whole seconds.
        fromTime = (int)Singleton<GameController>.I.localTime;
        if(clockBar != null)
        {
            Sequence animationMove = DOTween.Sequence();
            // This is a global DOTween default, so it also changes the overshoot of any tween
            // created later that relies on the default.
            DOTween.defaultEaseOvershootOrAmplitude = 1.08f;
            animationMove.Append(clockBar.transform.DORotate(new Vector3(0, 0, -90), 0.7f).SetEase(Ease.OutElastic));
            // Each loop turns the image by -90 degrees in 0.7 s and then waits 0.3 s, and
            // Incremental looping adds another -90 each time, so the image ticks round every
            // second.
            animationMove.AppendInterval(0.3F).SetLoops(-1, LoopType.Incremental);  
        }
        
        InvokeRepeating("UpdateTimer", 0, 1);
    }

    void UpdateTimer()
    {
        double time = 0;
        switch (timerType)
        {
            case TIMER_TYPE.DAILY_RANKING:
                time = (GC.I().nextDailyRanking - GC.I().serverTime);
                break;
            case TIMER_TYPE.DAILY_MISSION:
                // The mission lasts 24 hours from its start on the local clock; for example, a
                // mission started 23 hours ago leaves 3600 s.
                time = (24 * 60 * 60) - DateTime.Now.Subtract(Singleton<DailyMissionController>.I.currentMission.startDate).TotalSeconds;
                break;
            case TIMER_TYPE.SUBSCRIBER_PRIZE:
                // A pending subscriber prize means it can be claimed now, so the ready text is
                // shown.
                if(Singleton<PlayerController>.I.pendingPrizes.Find(x => x.type == "SUBSCRIBERS_PRIZE") != null)
                    time = 0;
                else
                    time = (GC.I().nextSubscriptionPrizes - GC.I().serverTime);
                break;
            default:
                time = Singleton<GameController>.I.localTime - fromTime;
                break;
        }

        TimeSpan t = TimeSpan.FromSeconds(time);

        // Zero or negative remaining time shows the ready text.
        if (time <= 0)
        {
            timer.text = readyText.i18n();
        }
     
        else if(t.Days > 0 || t.Days > 0 && t.Hours == 0)
            timer.text = prefixText.i18n() + " " + string.Format("{0}d {1}h", t.Days, t.Hours);
        else if (t.Hours > 0 && !shortFormat)
            timer.text = prefixText.i18n() + " " + string.Format("{0}h {1}m {2}s", t.Hours, t.Minutes, t.Seconds);
        else if (t.Hours > 0 && shortFormat)
            timer.text = prefixText.i18n() + " " + string.Format("{0}h {1}m", t.Hours, t.Minutes);
        else if (t.Minutes > 0)
            timer.text = prefixText.i18n() + " " + string.Format("{0}m {1}s", t.Minutes, t.Seconds);
        else
            timer.text = prefixText.i18n() + " " + string.Format("{0}s", t.Seconds);
    }
    
}
