/*
 * Base class for panels that fade in when enabled and fade out before being turned off. OnEnable
 * moves the panel to the last sibling, so it draws over the others, and stores it in the static
 * currentLayer. HidePanel clears currentLayer, plays the back sound and calls ClosePanel when the
 * 0.3 s fade ends. The GameObject needs a CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EazyTools.SoundManager;

public class GenericPanelController : MonoBehaviour
{
    public static GenericPanelController currentLayer;
    public Text title;

    public virtual void OnEnable()
    {
        //show this panel over the others
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        // Alpha was set to 0 just before, so the fade starts from invisible every time.
        gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
        gameObject.transform.SetAsLastSibling();
        currentLayer = this;
    }

    public virtual void OpenPanel()
    {
        // Enabling the object triggers OnEnable, which does the fade and the layering.
        gameObject.SetActive(true);
    }

    public void SetTitle(string text)
    {
        title.text = text;
    }

    public virtual void HidePanel()
    {
        currentLayer = null;
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonBackClick);
        gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(ClosePanel);
    }

    public virtual void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
