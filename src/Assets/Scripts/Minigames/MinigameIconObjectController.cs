/*
 * Fills a minigame menu icon with its translated title, sprite, level lock and "new" badge. On
 * press it passes the minigame to the callback it was loaded with, or null while the minigame is
 * still locked.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MinigameIconObjectController : MonoBehaviour
{
    public Image icon;
    public Text title;

    public MinigameObject minigameObject;

    public GameObject levelBadge;
    public GameObject newBadge;

    public Text requiredLevel;

    UnityAction<MinigameObject> onOpenMinigamePressed;

    public void LoadMinigame(MinigameObject minigameObject, UnityAction<MinigameObject> onOpenMinigamePressed)
    {
        this.minigameObject = minigameObject;
        this.onOpenMinigamePressed = onOpenMinigamePressed;

        title.text = GameObjectTranslator.i18n(this.minigameObject.nameKey);
        icon.sprite = Resources.Load<Sprite>("Sprites/MiniGames/Icons/" + this.minigameObject.imageName);

        RefreshLockByLevel();

        // New, not globally unlocked minigames get a badge that pulses to 1.25 scale without end.
        if(GC.I().newMinigames.Contains(this.minigameObject.id) && !PlayerController.I.allMinigamesUnlocked)
        {
            newBadge.SetActive(true);
            newBadge.GetComponent<RectTransform>().DOScale(new Vector3(1.25f, 1.25f, 1.25f), .9f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            newBadge.SetActive(false);
        }
    }

    public void RefreshLockByLevel()
    {
        if (PlayerController.I.Level < minigameObject.levelRequired && !PlayerController.I.allMinigamesUnlocked)
        {
            levelBadge.SetActive(true);
            requiredLevel.text = minigameObject.levelRequired + "";
        }
        else
        {
            levelBadge.SetActive(false);
        }
    }

    public void OpenMinigame()
    {
        // The lock test matches RefreshLockByLevel, and a locked press reports null instead of the
        // minigame.
        if (PlayerController.I.Level < minigameObject.levelRequired && !PlayerController.I.allMinigamesUnlocked)
        {
            onOpenMinigamePressed(null);
        }
        else
        {
            SoundManager.I.PlaySound(AudioController.I.sfxUIButtonClick);

            // The new flag is cleared and saved on the first open only.
            if (GC.I().newMinigames.Contains(minigameObject.id))
            {
                GC.I().newMinigames.Remove(minigameObject.id);
                GC.I().Save();
            }

            onOpenMinigamePressed(minigameObject);
        }
    }
}
