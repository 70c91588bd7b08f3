/*
 * Popup that announces a reward of sticker packs and grants them when the player claims it.
 * CreateWithReward creates the prefab and loads the pack image from Resources/Sprites/Album by the
 * pack's imageName. It also stores the pack, the amount and the optional callback. ClaimReward
 * turns the button off, grants the pack once per unit of amount, and after 0.1 s runs the callback
 * and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using EazyTools.SoundManager;

public class PopupStickersPackRewardController : GenericPanelController
{
	//data labels
	public Text stickersPacksAmount;
	public Image stickersPackIcon;
	public Text titleLabel;
	public Button claimButton;

	StickersPackObject stickerPack;

	UnityAction callback;
	int amount;

	public static PopupStickersPackRewardController CreateWithReward( StickersPackObject stickerPack , int amount, string title, UnityAction callback = null)
	{

		GameObject go = Instantiate (Resources.Load ("Prefabs/PopupStickersPackReward")) as GameObject;
		PopupStickersPackRewardController popup = go.GetComponent<PopupStickersPackRewardController> ();

        popup.name = "PopupStickersPackRewardController";



        popup.stickerPack = stickerPack;
        popup.titleLabel.text = title;

	

		popup.stickersPacksAmount.text = amount.ToString();

		popup.stickersPackIcon.sprite = Resources.Load<Sprite> ("Sprites/Album/" + stickerPack.imageName);

		popup.amount = amount;

	
		// The popup is attached to ForcedModalCanvas after its labels and icon are filled in.
		go.transform.SetParent( GameObject.Find ("ForcedModalCanvas").GetComponent<Transform> (), false );

		popup.callback = callback;


		Singleton<SoundManager>.I.PlaySound (Singleton<AudioController>.I.sfxUIPopupPrizeShow );

		return popup;
	}

	public void ClaimReward()
	{

        // Turning the button off keeps a second tap from granting the packs again.
        claimButton.interactable = false;
		Singleton<SoundManager>.I.PlaySound (Singleton<AudioController>.I.sfxUIEarnPrize );

		// An amount of zero or less grants nothing, but the popup still closes.
		for ( int i  = 0; i < amount; i++ ) {
			Singleton<CashTransactionsController>.I.BuyStickersPack(stickerPack, true, true);
		}





		// The callback runs before HidePanel starts.
		DOVirtual.DelayedCall (0.1f , () => {
			if (callback != null) callback ();
			HidePanel ();
		}
		);
	}

}
