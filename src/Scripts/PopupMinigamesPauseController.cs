/*
 * Pause popup for minigames that passes the player's choice on to callbacks supplied by the
 * caller. Load creates the prefab under ModalCanvas, stores all four callbacks, activates it and
 * calls the loaded callback at once. Continue, Restart and Exit each run their callback and then
 * hide the panel. The Escape key acts as Continue.
 */
using UnityEngine;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupMinigamesPauseController : GenericPanelController
{
    UnityAction onContinueCallback;
    UnityAction onRestartCallback;
    UnityAction onExitCallback;
    UnityAction onPopupLoadedCallback;

    public static void Load(UnityAction onPopupLoadedCallback, UnityAction onContinueCallback, UnityAction onRestartCallback, UnityAction onExitCallback)
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/MiniGames/PopupMinigamesPause")) as GameObject;
        // Layer 5 is Unity's built-in UI layer.
        go.layer = 5;
        PopupMinigamesPauseController popup = go.GetComponent<PopupMinigamesPauseController>();

        popup.transform.SetParent(GameObject.Find("ModalCanvas").GetComponent<Transform>(), false);

        popup.onContinueCallback = onContinueCallback;
        popup.onRestartCallback = onRestartCallback;
        popup.onExitCallback = onExitCallback;
        popup.onPopupLoadedCallback = onPopupLoadedCallback;

        popup.gameObject.SetActive(true);
        // None of the callbacks are null-checked before they are called here or in the button
        // handlers.
        popup.onPopupLoadedCallback();
    }

    void Update()
    {
        // Input.GetKey stays true on every frame the key is held, not only on the first press.
        if (Input.GetKey(KeyCode.Escape)) Continue();
    }

    public override void OnEnable()
    {
        //show this popup over others popups
        gameObject.GetComponent<CanvasGroup>().alpha = 1;
        // Moving the popup to the last sibling draws it above the other popups on the canvas, and
        // currentLayer records it as the active panel.
        gameObject.transform.SetAsLastSibling();
        currentLayer = this;
    }

    public void Continue()
    {
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        onContinueCallback();
        HidePanel();
    }

    public void Restart()
    {
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        onRestartCallback();
        HidePanel();
    }

    public void Exit()
    {
        // Unlike Continue and Restart, Exit plays no click sound.
        onExitCallback();
        HidePanel();
    }
}
