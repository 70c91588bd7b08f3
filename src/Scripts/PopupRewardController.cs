/*
 * Popup that shows a cash reward and credits it when the player claims it. CreateWithReward
 * creates the prefab, fills in the title, icon and amount, and picks the cash bar the reward
 * animation flies to. That is either a bar already in the scene or the popup's own bar, shown at
 * zero alpha. ClaimReward fades that bar in and, after 0.1 s, starts the reward animation and
 * records the positive transaction. After 1.8 s it runs the optional callback and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using EazyTools.SoundManager;
using EasyMobile;


public class PopupRewardController : GenericPanelController
{
    //data labels
    public Text priceLabel;
    public Image cashIcon;
    public Text titleLabel;
    public Button claimButton;
    Price reward;

    UnityAction callback;
    public CashBarController cashBar;

    /// <summary>
    /// Replaced by the value passed to CreateWithReward.
    /// </summary>
    TRANSACTION_TYPE transactionType = TRANSACTION_TYPE.GENERIC_REWARD;


    public static PopupRewardController CreateWithReward(Price reward, TRANSACTION_TYPE transactionType, string title, UnityAction callback = null, bool forceUseCashBar = false)
    {
       
        GameObject go = Instantiate(Resources.Load("Prefabs/PopupReward")) as GameObject;
        PopupRewardController popup = go.GetComponent<PopupRewardController>();

        popup.name = "PopupRewardController";

        popup.titleLabel.text = title;
        popup.cashIcon.sprite = reward.GetSpriteIcon();
        popup.priceLabel.text  = reward.GetValue().ToString();
        popup.reward    = reward;
        popup.transactionType = transactionType;
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIPopupCashPrizeShow);

        //validar
        //si sehay una cashbar que use esa
        //si no, mostrar una desde el popup

        CashBarController cashBar = FindObjectOfType<CashBarController>();
        // With forceUseCashBar set, the scene's bar is ignored. The popup's own bar is switched on
        // at alpha 0 so ClaimReward can fade it in.
        if (cashBar != null && !forceUseCashBar)
        {
            popup.cashBar = cashBar;

        }
        else
        {
            popup.cashBar.gameObject.SetActive(true);
            popup.cashBar.GetComponent<CanvasGroup>().alpha = 0;
        }

        popup.callback = callback;
        // The popup is attached to ForcedModalCanvas after its fields are set. The caller gets the
        // instance back already filled in.
        go.transform.SetParent(GameObject.Find("ForcedModalCanvas").GetComponent<Transform>(), false);
        return popup;
    }

    
    public void ClaimReward()
    {
        // Turning the button off keeps a second tap from crediting the reward twice.
        claimButton.interactable = false;

        // A bar without a CanvasGroup is left as it is instead of being faded.
        if (cashBar.GetComponent<CanvasGroup>() != null)
        {
            cashBar.GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f);
        }



        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxMinigameStarCollect);


        DOVirtual.DelayedCall(0.1f,
         () => {

             RewardAnimatorController rewardAnimator = FindObjectOfType<RewardAnimatorController>();
             rewardAnimator.AnimateReward(reward, cashIcon.GetComponent<RectTransform>().position, cashBar, cashIcon);
             // The credit is recorded when the animation starts, not when it finishes.
             Singleton<CashTransactionsController>.I.MakePossitiveTransaction(transactionType, reward);

         }
     );

        // This 1.8 s delay counts from the claim, not from the end of the animation.
        DOVirtual.DelayedCall(1.8f,
                () =>
                {
                    if (callback != null) callback();
                    HidePanel();
                }
            );
    }
}
