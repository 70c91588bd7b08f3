/*
 * Drives an Image fill from a percentage field kept in 0..1, while the update methods take amounts
 * on a 0..percentageMax scale. Update copies percentage into bar.fillAmount every frame, so the
 * methods only change the field.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public float percentage = 0f;
    public Image bar;
    public int percentageMax = 100;
    private Tweener progressTween;

    public void AnimatedProgressUpdate(float amount)
    {
        // Completing the previous tween first jumps it to its end value. Back-to-back updates then
        // add up instead of starting from a point midway.
        progressTween.Complete();
        amount /= percentageMax;
        // Example: percentageMax 100, percentage 0.9 and amount 25 give 0.25, which is cut to 0.1
        // so the bar ends at 1.0.
        if (amount + percentage > 1.0f) amount =  1.0f - percentage;

         progressTween = DOTween.To(() => percentage, x => percentage = x, percentage + amount, 0.8f)
            .SetEase(Ease.OutSine);
    }

    public void InstantProgressUpdate(float amount)
    {
        amount /= percentageMax;
        if (amount + percentage > 1.0f) amount = 1.0f - percentage;

        percentage += amount;
    }

    public void InstantProgressSet(float amount)
    {
        amount /= percentageMax;
        // Unlike the update methods, this replaces the value. Only the upper bound is capped, so a
        // negative amount gives a negative fill.
        if (amount > 1.0f) amount = 1.0f;

        percentage = amount;
    }

    public void ResetProgressBar()
    {
        percentage = 0f;
    }

    public bool isReady()
    {
        // Approximately allows for float rounding in repeated sums that end just short of exactly
        // 1.
        return Mathf.Approximately(percentage, 1f);
    }

    void Update()
    {
        bar.fillAmount = percentage;
    }
}
