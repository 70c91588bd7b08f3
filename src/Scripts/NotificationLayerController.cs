/*
 * Shows a short-lived notification popup. CreateI loads the NotificationLayer prefab from
 * Resources, fills in the icon, title and text, stores the click callback and the auto-close
 * delay, and parents the popup under the canvas named ForcedModalCanvas. Start then brings it to
 * the front, fades and scales it in, and schedules Hide. A click runs the callback and hides the
 * popup. Hide fades it out and destroys it once the fade ends.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class NotificationLayerController : MonoBehaviour
{
    public Text notificationTitle;
    public Text notificationText;
    public Image notificationIcon;
    UnityAction callbackOnClick;
    bool hidding;
    GameObject notificationLayer;
    int autoCloseIn = 4;

	public static NotificationLayerController CreateI (string iconName, string title, string text, UnityAction callbackOnClick, int autoCloseIn = 4) {
        // Instantiate the popup prefab
        var modalInstance = Instantiate(Resources.Load("Prefabs/NotificationLayer")) as GameObject;
        // We keep a reference to the script for its methods
        NotificationLayerController popupInstance = modalInstance.GetComponent<NotificationLayerController>();
        // Start reads this reference, so it must be assigned here before Unity runs Start on the
        // new instance.
        popupInstance.notificationLayer = modalInstance;
		popupInstance.notificationIcon.sprite = Resources.Load<Sprite>("Sprites/"   + iconName);
		popupInstance.notificationTitle.text = title;
		popupInstance.notificationText.text = text;
        popupInstance.autoCloseIn = autoCloseIn;
        popupInstance.callbackOnClick = callbackOnClick;

        // Passing false keeps the prefab's local layout values under the new parent instead of
        // preserving its world placement.
        popupInstance.transform.SetParent(GameObject.Find("ForcedModalCanvas").GetComponent<Transform>(), false);
       
        return popupInstance;
    }

	void Start () {
        notificationLayer.transform.SetAsLastSibling();
        // Starting at 0.85 lets the OutBack ease overshoot slightly before settling at full size.
        notificationLayer.GetComponent<RectTransform>().localScale = new Vector3(.85f, .85f, 0f);
        notificationLayer.GetComponent<CanvasGroup>().DOFade(1, .3f).SetEase(Ease.OutSine);
        notificationLayer.GetComponent<RectTransform>().DOScale(1f, .2f).SetEase(Ease.OutBack);
        // Hide is called by name after autoCloseIn seconds, so with the default of 4 the popup
        // starts fading after 4 seconds unless it was clicked first.
        Invoke("Hide", autoCloseIn);
    }

    public void OnClick() {
        if(callbackOnClick!= null) {
            callbackOnClick();
        }
        Hide();
    }

    // Close/hide the panel when close button pressed
    public void Hide() {
        // The flag makes Hide run once when both a click and the timer call it.
        if(hidding) { return;}
        hidding = true;
        gameObject.GetComponent<CanvasGroup>().DOFade(0, .6f).OnComplete(Close);
    }

    void Close() {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
