/*
 * Plays the fly-to-bar animation for a coin or diamond reward. Awake builds a pool of icons under
 * the forced modal canvas. AnimateReward splits the amount across icons that scatter from a source
 * point and travel to the cash bar. As each icon arrives it calls AddCash, which raises the bar's
 * displayed number, while the bar's own updates stay off until shortly after the last icon.
 */
using System;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.UI;

public class RewardAnimatorController : MonoBehaviour
{
	public GameObject cashStacks;
	public GameObject coinsStack;
	public GameObject diamondsStack;

	public Price reward;

	public CashBarController cashBarController;
	public GameObject modalCanvas;
	public Image sourceCashIcon;

	/// <summary>
	/// Static and shared by all instances; it accumulates frame time across AddCash calls to limit
	/// how often the tick sound plays.
	/// </summary>
	private static float dt = 0;

	void Awake()
	{
		this.cashStacks = Instantiate(Resources.Load ("Prefabs/CashStacks")) as GameObject;
		this.cashStacks.transform.SetParent (GameObject.Find ("ForcedModalCanvas").GetComponent<Transform> (), false);
		this.coinsStack = this.cashStacks.FindObject ("CoinsStack");
		this.diamondsStack = this.cashStacks.FindObject ("DiamondsStack");
	}

	public void AnimateReward (Price reward, Vector3 sourcePosition, CashBarController cashBarController, Image sourceCashIcon)
	{
		this.reward = reward;
		this.cashBarController = cashBarController;
		this.sourceCashIcon = sourceCashIcon;
		this.cashBarController.disableUpdate = true;

		int amoutOfIcons;
		// Coins take precedence; diamonds animate only when coins are zero.
		int cashToAdd = reward.Coins > 0 ? reward.Coins : reward.Diamonds;
		// Gives between 10 and 30 icons: 400 coins yields 10 + 20 = 30, while 1000 would yield 41
		// and is clamped to 30. The stacks need icons named up to that index.
		amoutOfIcons = Mathf.Clamp (10 + (int)Mathf.Sqrt (cashToAdd), 10, 30);
		var stepCash = cashToAdd / amoutOfIcons;

		GameObject rewardIcon;
		for (int i = 0; i < amoutOfIcons; i++)
		{
			// The remainder goes to the first icons, e.g. 400 over 30 icons gives 10 icons
			// carrying 14 and 20 carrying 13, which totals 400.
			var iconCash = i < cashToAdd % amoutOfIcons ? stepCash + 1 : stepCash;
			if (reward.Coins > 0)
			{
				rewardIcon = this.coinsStack.FindObject ("CoinIcon" + i);
			} else
			{
				rewardIcon = this.diamondsStack.FindObject ("DiamondIcon" + i);
			}

			rewardIcon.SetActive (true);
			rewardIcon.GetComponent<RectTransform> ().sizeDelta = this.sourceCashIcon.GetComponent<RectTransform> ().sizeDelta;
			rewardIcon.transform.position = sourcePosition;

			Vector3 randomPos = UnityEngine.Random.insideUnitCircle;
			randomPos *= 50;
			// Keeps the scatter point level with or above the source before the icon's path to the
			// bar.
			randomPos.y = Mathf.Abs (randomPos.y);

			var sequence = DOTween.Sequence ();

			var delay = UnityEngine.Random.Range (0f, 0.5f);
			sequence.AppendInterval (delay);

			sequence.Append (rewardIcon.GetComponent<Image> ().DOFade (1, 0.2f));

			var randomTargetPosition = sourcePosition + randomPos;

			if (reward.Coins > 0)
			{
				var path = new Vector3[] { randomTargetPosition, this.cashBarController.coinIco.transform.position };
				sequence.Append (rewardIcon.transform.DOPath (path, 0.8f, PathType.CatmullRom).SetEase (Ease.InOutQuad));
			}
			else if (reward.Diamonds > 0)
			{
				var path = new Vector3[] { randomTargetPosition, this.cashBarController.diamondIco.transform.position };
				sequence.Append (rewardIcon.transform.DOPath (path, 0.8f, PathType.CatmullRom).SetEase (Ease.InOutQuad));
			}

			sequence.Insert (0.4f, rewardIcon.GetComponent<RectTransform> ().DOSizeDelta (this.cashBarController.coinIco.GetComponent<RectTransform> ().sizeDelta, 0.4f));

			sequence.AppendCallback (() => {
				AddCash(iconCash);
			});

			var image = rewardIcon.GetComponent<Image> ();
			sequence.Append(image.DOFade(0, 0.1f));
			// Deactivating returns the icon to the pool for the next reward.
			sequence.AppendCallback (() => { 
				image.gameObject.SetActive(false);
			});

			if (i == amoutOfIcons - 1)
			{ // At last icon
				// Turns bar updates back on 1.2 seconds into the last icon's sequence.
				sequence.InsertCallback (1.2f, delegate () {
					this.cashBarController.disableUpdate = false;
				});
			}

			sequence.AppendInterval (0.1f);
		}
	}

	protected void AddCash(int amount)
	{
		dt += Time.deltaTime;
		if (dt > 0.1f)
		{
			dt = 0;
			SoundManager.I.PlaySound ((this.reward.Coins > 0) ? AudioController.I.sfxUIRewardCoinTick : AudioController.I.sfxUIRewardDiamondTick);
		}

		if (this.reward.Coins > 0)
		{
			// The label must hold a number in #,##0 format; commas are stripped, the amount added
			// and the result reformatted.
			this.cashBarController.coinsText.text = (int.Parse (this.cashBarController.coinsText.text.Replace (",", string.Empty)) + amount).ToString ("#,##0");
		}
		else if (this.reward.Diamonds > 0)
		{
			this.cashBarController.diamodsText.text = (int.Parse (this.cashBarController.diamodsText.text.Replace (",", string.Empty)) + amount).ToString ("#,##0");
		}
	}
}
