/*
 * Runs the minigame's countdown, and the countdown advances only while MiniGameManager reports
 * Playing. Each frame it redraws the bar as the remaining fraction of secondsLimit, colours it by
 * how much is left and plays a tick sound about once per second near the end. When the time
 * reaches zero it ends the game with TIMEOUT exactly once, until SetUnlockContinue re-arms it. The
 * other public methods adjust the remaining time or the limit and keep the remaining time within
 * the limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using EazyTools.SoundManager;

public class TimerMiniGameController : MonoBehaviour
{
    MiniGameManager miniGameManager;
    public Image timerFillerImage;
    public Image clockBar;

    float elapsedTime = 0.0f;
    /// <summary>
    /// This is the remaining time; it starts at 5 even though the limit is 30.
    /// </summary>
    float secondsforEnd = 5.0f;
    float secondsLimit = 30.0f;
    float secondsLimitMIN = 3.0f;

    /// <summary>
    /// This flag blocks the timeout from being sent again; SetUnlockContinue sets it back to true.
    /// </summary>
    bool lockEndGame = true;

    private void Awake()
    {
        miniGameManager = FindObjectOfType<MiniGameManager>();
        timerFillerImage.fillAmount = 1.0f;

        Sequence tik_tak_clock = DOTween.Sequence();
        // The ease overshoot is a global DOTween setting, so it also applies to tweens created
        // later elsewhere.
        DOTween.defaultEaseOvershootOrAmplitude = 1.08f;
        tik_tak_clock.Append(clockBar.transform.DORotate(new Vector3(0, 0, -90) , 0.7f).SetEase(Ease.OutElastic));

        // The 0.7 s swing plus the 0.3 s pause make one 1 s cycle. Incremental loops start each
        // cycle from where the last one ended, so the hand advances another 90 degrees every
        // second.
        tik_tak_clock.AppendInterval(0.3f)
            .SetLoops(-1, LoopType.Incremental);
    }

    void Update()
    {
        if (secondsforEnd > 0.0f)
        {
            if (miniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing)
            {
                secondsforEnd -= Time.deltaTime;
                timerFillerImage.fillAmount = (secondsforEnd / secondsLimit);

                // With a 30 s limit, the bar is red below 6 s, yellow below 12 s and green
                // otherwise.
                if (secondsforEnd < secondsLimit * 0.2f)
                {
                    timerFillerImage.sprite = Resources.Load<Sprite>("Sprites/ProgressBars/timerBarFrontRed");
                }
                else if (secondsforEnd < secondsLimit * 0.4f)
                {
                    timerFillerImage.sprite = Resources.Load<Sprite>("Sprites/ProgressBars/timerBarFrontYellow");
                }
                else
                {
                    timerFillerImage.sprite = Resources.Load<Sprite>("Sprites/ProgressBars/timerBarFrontGreen");
                }

                // Ticks start below 9 s of a 30 s limit. elapsedTime must first build up to 1 s,
                // so the first tick comes about a second after crossing that mark.
                if (secondsforEnd < secondsLimit * 0.3f)
                {
                    if (elapsedTime < 1.0f)
                    {
                        elapsedTime += Time.deltaTime;
                    }
                    else
                    {
                        elapsedTime = 0.0f;
                        SoundManager.I.PlaySound(AudioController.I.sfxMinigameCountDown);
                    }
                }
            }
        }
        else
        {
            if (lockEndGame)
            {
                lockEndGame = false;
                miniGameManager.EndMiniGame(GAMEOVER_REASON.TIMEOUT);
            }
        }
    }

    public void AddExtraTime(float timeToAdd)
    {
        secondsforEnd += timeToAdd;
        if (secondsforEnd > secondsLimit)
        {
            secondsforEnd = secondsLimit;
        }
    }

    /// <summary>
    /// The limit never falls below secondsLimitMIN (3 s). The remaining time is not clamped here,
    /// so the fill can stay above 1 until time runs down.
    /// </summary>
    public void SubstractSecondsToLimit(float timeToSubstract)
    {
        secondsLimit -= timeToSubstract;
        if(secondsLimit < secondsLimitMIN)
        {
            secondsLimit = secondsLimitMIN;
        }
    }

    public void SetCurrentTime(float timeToSet)
    {
        if (timeToSet > secondsLimit)
        {
            secondsforEnd = secondsLimit;
        }
        else
        {
            secondsforEnd = timeToSet;
        }
    }

    /// <summary>
    /// Unlike the other setters, this one does not clamp anything, including the current time.
    /// </summary>
    public void SetLimitTime(float limitTime)
    {
        secondsLimit = limitTime;
    }

    public float GetCurrentTime()
    {
        return secondsforEnd;
    }

    public void SetUnlockContinue()
    {
        lockEndGame = true;
    }
}
