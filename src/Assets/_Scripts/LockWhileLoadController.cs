/*
 * Manages a single full-screen lock layer held in a static field, created from a prefab on
 * "ForcedModalCanvas" or on "ModalCanvas" if the first is absent. Each Show variant closes any
 * existing layer, creates a new one and fades it in with its own tween sequence. Hide fades the
 * layer out and then Close cancels the auto-hide call and destroys the object. OnEnable starts the
 * layer fully transparent and sets the loading icon pulsing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LockWhileLoadController : MonoBehaviour
{
    public Image loadingIcon;
    public Text waitText;
    static LockWhileLoadController instance;
    /// <summary>
    /// Static, so a timer from an earlier Show can still be killed in Close after a newer layer
    /// replaces the old one.
    /// </summary>
    static Tween autoHideCall;

    static LockWhileLoadController CreateI()
    {
        GameObject obj = Instantiate(Resources.Load("Prefabs/_LockWhileLoadLayer")) as GameObject;
        GameObject targetCanvas = GameObject.Find("ForcedModalCanvas");
        if (targetCanvas == null) targetCanvas = GameObject.Find("ModalCanvas");
        obj.transform.SetParent(targetCanvas.GetComponent<Transform>(), false);
        return obj.GetComponent<LockWhileLoadController>();
    }

    void Start()
    {
        gameObject.transform.SetAsLastSibling();
    }

    public static void Hide()
    {
        // Unity's null comparison also treats an already destroyed instance as null, so repeated
        // Hide calls do nothing.
        if (instance == null) return;
        instance.gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(Close);
    }

    static void Close()
    {
        autoHideCall.Kill();
        // Close is not guarded, so it expects instance to still be set and not yet destroyed.
        instance.gameObject.SetActive(false);
        Destroy(instance.gameObject);
    }

    void OnEnable()
    {
        gameObject.transform.SetAsLastSibling();
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        Color color = loadingIcon.color;
        color.a = 0.3f;
        loadingIcon.color = color;
        // Loops forever between 0.3 and 0.6 alpha while the layer is alive.
        loadingIcon.DOColor(new Color(1, 1, 1, 0.6f), 1.2f).SetLoops(-1, LoopType.Yoyo);
    }

    public static void ShowWithText(string waitText, float delayForTint = 1)
    {
        // Replaces rather than stacks: any current layer is destroyed at once, without a fade.
        if (instance) Close();
        instance = CreateI();
        instance.waitText.text = waitText;
        instance.waitText.gameObject.SetActive(true);
        Sequence s = DOTween.Sequence();
        // The background tints first; the content group becomes visible only after the 0.6 s tint
        // plus delayForTint, so quick loads never show it.
        s.Append(instance.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.75f), 0.6f));
        s.AppendInterval(delayForTint);
        s.Append(instance.gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.2f));
    }

    public static void Show(float autoHideIn = 0, float delayForTint = 1)
    {
        if (instance) Close();
        instance = CreateI();

        Sequence s = DOTween.Sequence();
        s.AppendInterval(delayForTint);
        s.Append(instance.gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.2f));
        s.Append(instance.loadingIcon.DOFade(1, 0.5f));
        // An autoHideIn of 0 or less schedules nothing, and the layer stays until Hide is called.
        if (autoHideIn > 0) autoHideCall = DOVirtual.DelayedCall(autoHideIn, Hide);
    }

    public static void Show2()
    {
        if (instance) Close();
        instance = CreateI();

        // Fades in straight away with no delay and no auto-hide timer.
        instance.gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.2f);
    }

    public static void ShowWithoutLoader(float autoHideIn, float delayForTint = 1)
    {
        if (instance) Close();
        instance = CreateI();

        Sequence s = DOTween.Sequence();
        s.AppendInterval(delayForTint);
        s.Append(instance.gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.2f));
        if (autoHideIn > 0) autoHideCall = DOVirtual.DelayedCall(autoHideIn, Hide);
    }

    public static void ShowFadeBlack(float timeFade = 0.2f)
    {
        if (instance) Close();
        instance = CreateI();
        instance.loadingIcon.enabled = false;
        // Zero-duration tweens make the group visible and the background clear at once, then the
        // background alone fades to opaque over timeFade.
        instance.gameObject.GetComponent<CanvasGroup>().DOFade(1, 0);
        instance.gameObject.GetComponent<Image>().DOFade(0, 0);
        Sequence s = DOTween.Sequence();
        s.Append(instance.gameObject.GetComponent<Image>().DOFade(1, timeFade));
    }
}
