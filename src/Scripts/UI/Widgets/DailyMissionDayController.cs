/*
 * Shows one day card in the daily-mission list. The status-only Load wraps the status in a new
 * DailyMissionObject, so both overloads share the full Load. That Load sets the day title and
 * swaps the card's sprite and visible children by status. COMPLETED and CLAIMED cards are green,
 * FUTURE is gray, PENDING_TO_CLAIM is gold with the claim button, and RUNNING is blue with the
 * timer. After 0.1 s it forces a canvas update and layout rebuild, so the card is laid out again
 * after its children were toggled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionDayController : MonoBehaviour
{
    private DailyMissionObject dailyMission;
    public Text dayTitle;
    public GameObject completedInfo, rewardInfo,timerInfo;
    public Button claimButton;
    public GameObject nextMissionLabel;
    private int day;

    public void Load(int day,DAILY_MISSION_STATUS status)
    {
        // Only status is set, because it is the only field that Load's switch reads from the
        // object.
        DailyMissionObject d= new DailyMissionObject();
        d.status = status;
        this.Load(day, d);
    }

    public void Load(int day,DailyMissionObject dailyMission)
    {
        this.dailyMission = dailyMission;
        this.day = day;
        this.dayTitle.text = string.Format(GameObjectTranslator.i18n("DailyMission.Day") + " ", day);
        // If the status matches no case, the children keep their state from the previous Load and
        // only the title changes.
        switch (this.dailyMission.status)
        {
            case DAILY_MISSION_STATUS.COMPLETED:
                this.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonGreen");
                this.timerInfo.gameObject.SetActive(false);
                this.completedInfo.SetActive(true);
                this.rewardInfo.SetActive(false);
                this.claimButton.gameObject.SetActive(false);
                this.nextMissionLabel.SetActive(false);
                break;
            case DAILY_MISSION_STATUS.FUTURE:
                this.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonGray");
                this.timerInfo.gameObject.SetActive(false);
                this.completedInfo.SetActive(false);
                this.rewardInfo.SetActive(true);
                this.claimButton.gameObject.SetActive(false);
                this.nextMissionLabel.SetActive(false);
                break;
            case DAILY_MISSION_STATUS.PENDING_TO_CLAIM:
                this.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonGold");
                this.timerInfo.gameObject.SetActive(false);
                this.completedInfo.SetActive(false);
                this.rewardInfo.SetActive(true);
                this.claimButton.gameObject.SetActive(true);
                this.nextMissionLabel.SetActive(false);
                break;
            case DAILY_MISSION_STATUS.CLAIMED:
                this.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonGreen");
                // CLAIMED differs from COMPLETED in that it also shows the timer and the
                // next-mission label. This lets the current day point ahead once its reward is
                // taken.
                this.timerInfo.gameObject.SetActive(true);
                this.completedInfo.SetActive(true);
                this.rewardInfo.SetActive(false);
                this.claimButton.gameObject.SetActive(false);
                this.nextMissionLabel.SetActive(true);
                break;
            case DAILY_MISSION_STATUS.RUNNING:
                this.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonBlue");
                this.completedInfo.SetActive(false);
                this.timerInfo.gameObject.SetActive(true);
                this.rewardInfo.SetActive(true);
                this.claimButton.gameObject.SetActive(false);
                this.nextMissionLabel.SetActive(false);
                break;

        }
        // The true argument makes DOTween ignore Time.timeScale, so the rebuild still runs when
        // the game is paused. The short delay lets the SetActive changes above take effect before
        // the layout is rebuilt.
        DOVirtual.DelayedCall(0.1f, delegate
        {
            Canvas.ForceUpdateCanvases();
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetComponent<RectTransform>());

        }, true);
    }

    public void ClaimReward()
    {
        if(this.day == 1)
        {
            
        }
    }
}
