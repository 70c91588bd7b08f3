/*
 * Shows a limited-time pack button with a live countdown. It destroys itself outside the pack's
 * date window or once the purchase with id 3 is owned, checked on Awake and then every second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InitialPackButtonController : MonoBehaviour
{
  public Text timerValue;
  public Image imageIcon;

  void Awake()
  {
    // Checking in Awake removes an unavailable button before it is ever drawn.
    HandleDisponibility();
  }

  void Start()
  {
    InvokeRepeating("HandleUpdate", 0, 1);
    // Punches the icon for 0.5 s, then waits 2.5 s, repeating forever, so it wiggles every 3 s.
    Sequence s = DOTween.Sequence();
    s.Append(imageIcon.transform.DOPunchRotation(new Vector3(0, 0, 10), 0.5f, 10, 1));
    s.AppendInterval(2.5f);
    s.SetLoops(-1);
  }

  public void OpenInitialPack()
  {
    PopupInitialPackController.Create();
  }

  void HandleUpdate()
  {
    HandleDisponibility();
    double seconds = GC.I().initialPackDateTo.Subtract(DateTime.Now).TotalSeconds;
    // Passes the seconds left and a translated "expired" text to the countdown helper.
    Util.SecondsToCountdown(seconds, timerValue, GameObjectTranslator.i18n("Word.Expired"));
  }

  void HandleDisponibility()
  {
    if (DateTime.Now < GC.I().initialPackDateFrom ||
        DateTime.Now > GC.I().initialPackDateTo ||
        PlayerController.I.boughtIAP.Find(x => x.id == 3) != null)
    {
      this.gameObject.SetActive(false);
      Destroy(this.gameObject);
    }
  }

}
