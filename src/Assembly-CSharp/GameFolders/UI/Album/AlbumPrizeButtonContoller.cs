/*
 * Drives the prize button under an album sheet. LoadWithSheet reads the player's burn record and
 * sticker counts, picks one of four states, and sets the prize, lock icons and button colours to
 * match. ButtonPressed acts on the stored state, so LoadWithSheet must run first. For a complete
 * sheet it opens a reward popup whose callback burns the sheet and reloads the button; otherwise
 * it shows an info modal.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using EazyTools.SoundManager;


public class AlbumPrizeButtonContoller : MonoBehaviour
{
	/// <summary>
	/// Sheet last shown, kept so a later call with null or the same sheet can reuse it or skip the
	/// refresh.
	/// </summary>
	private StickersSheet sheet;

	public enum SHEET_STATUS
	{
		NEVER_COMPLETED_AND_INCOMPLETE,
		NEVER_COMPLETED_AND_COMPLETE,
		EVER_COMPLETED_AND_INCOMPLETE,
		EVER_COMPLETED_AND_COMPLETE,
	}

	public Image prizeIcon;
	public Text prizeClaimLabel;
	public Text cashClaimLabel;
	public Image lockIcon;
	public Image lockIconCash;
	public GameObject cashPrizeContainer;
	public Text cashPrizeLabel;
	public Image cashPrizeIcon;

	/// <summary>
	/// Set only by LoadWithSheet and read by ButtonPressed to choose the action.
	/// </summary>
	private SHEET_STATUS currentStatus;

	public void LoadWithSheet(StickersSheet sheet, bool force = false)
	{
		// A null argument means redraw the sheet already held.
		if (sheet == null)
			sheet = this.sheet;
		
		// The same sheet without force returns early, which is why the burn callbacks pass force
		// true to show the new counts.
		if (this.sheet == sheet && force == false)
		{ // Avoid unnecessary work
			return;
		}

		this.sheet = sheet;
		var spriteState = GetComponent<Button>().spriteState;

		// With no status entry the sheet was never burned, so the clothing prize shows; an entry
		// with timesBurned above zero switches to the cash prize. An entry with timesBurned of
		// zero matches neither branch and leaves the widgets as they were.
		var aux = PlayerController.I.albumSheetsStatus.Find (x => x.idAlbumSheet == sheet.id);
		// Album never burned
		if (aux == null)
		{
			this.prizeIcon.gameObject.SetActive (true);

			// Reward clothes id 30 loads its sprite from the underscore-prefixed path; any other
			// id uses albumPrize plus the id, e.g. albumPrize12.
			if (sheet.rewardClothesId != 30)
			{
				this.prizeIcon.sprite = Resources.Load<Sprite> ("Sprites/Album/Prizes/albumPrize" + sheet.rewardClothesId);
			} else
			{
				this.prizeIcon.sprite = Resources.Load<Sprite> ("Sprites/Album/Prizes/_albumPrize" + sheet.rewardClothesId);
			}
				
			this.cashPrizeContainer.SetActive (false);
			this.cashClaimLabel.gameObject.SetActive (false);
			this.lockIconCash.gameObject.SetActive (false);

			if (this.SheetIsComplete(sheet))
			{
				this.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites/Buttons/buttonGreenWidth");
				spriteState.pressedSprite = Resources.Load<Sprite> ("Sprites/Buttons/buttonGreenWidthPressed");
				this.prizeClaimLabel.gameObject.SetActive (true);
				this.lockIcon.gameObject.SetActive (false);
				this.currentStatus = SHEET_STATUS.NEVER_COMPLETED_AND_COMPLETE;
			} else
			{
				this.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites/Buttons/buttonRedWidth");
				spriteState.pressedSprite = Resources.Load<Sprite> ("Sprites/Buttons/buttonRedWidthPressed");
				this.prizeClaimLabel.gameObject.SetActive (false);
				this.lockIcon.gameObject.SetActive (true);
				this.currentStatus = SHEET_STATUS.NEVER_COMPLETED_AND_INCOMPLETE;
			}
		} else if (aux != null && aux.timesBurned > 0)
		{
			this.prizeIcon.gameObject.SetActive (false);
			this.prizeClaimLabel.gameObject.SetActive (false);
			this.cashPrizeContainer.SetActive (true);
			// Formatted with thousands separators, e.g. 2500 becomes 2,500.
			this.cashPrizeLabel.text = this.sheet.reward.GetValue ().ToString ("#,##0");
			this.cashPrizeIcon.sprite = this.sheet.reward.GetSpriteIcon ();

			if (this.SheetIsComplete(sheet))
			{
				this.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites/Buttons/buttonGreenWidth");
				spriteState.pressedSprite = Resources.Load<Sprite> ("Sprites/Buttons/buttonGreenWidthPressed");
				this.currentStatus = SHEET_STATUS.EVER_COMPLETED_AND_COMPLETE;
				this.cashClaimLabel.gameObject.SetActive (true);
				this.lockIconCash.gameObject.SetActive (false);
				this.lockIcon.gameObject.SetActive (false);
			} else
			{
				this.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites/Buttons/buttonRedWidth");
				spriteState.pressedSprite = Resources.Load<Sprite> ("Sprites/Buttons/buttonRedWidthPressed");
				this.currentStatus = SHEET_STATUS.EVER_COMPLETED_AND_INCOMPLETE;
				this.cashClaimLabel.gameObject.SetActive (false);
				this.lockIcon.gameObject.SetActive (false);
				this.lockIconCash.gameObject.SetActive (true);
			}
		}

		// SpriteState is a struct, so the edited copy has to be written back for the pressed
		// sprite to change.
		this.GetComponent<Button>().spriteState = spriteState;
	}

	/// <summary>
	/// Precondition: every sticker on the sheet has a status entry, since Find's result is
	/// dereferenced directly; only the complete states reach this. Spends one of each sticker,
	/// records the burn, reloads every sheet in the pack stack, then saves.
	/// </summary>
	private void BurnSheet (StickersSheet sheet)
	{
		foreach (var sticker in sheet.stickers)
		{
			PlayerController.I.stickersStatus.Find (x => x.idSticker == sticker.id).quantity--;
		}

		// The first burn creates the record with a count of 1 and later burns increment it, which
		// moves the button to the cash states.
		if (PlayerController.I.albumSheetsStatus.Find (x => x.idAlbumSheet == sheet.id) == null)
		{
			var aux = new PlayerController.AlbumSheetStatus ();
			aux.idAlbumSheet = sheet.id;
			aux.timesBurned = 1;
			PlayerController.I.albumSheetsStatus.Add (aux);
		} else 
		{
			PlayerController.I.albumSheetsStatus.Find (x => x.idAlbumSheet == sheet.id).timesBurned++;
		}
			
		foreach(var item in UnityEngine.Object.FindObjectOfType<StickersPacksStackController>().sheets)
		{
			item.Load ();
		}

		GC.I ().Save ();
	}

	public void ButtonPressed()
	{
		// Complete states open a reward popup and burn only from its callback; incomplete states
		// play a click and show a modal with a single OK button.
		switch (this.currentStatus)
		{
			case SHEET_STATUS.NEVER_COMPLETED_AND_COMPLETE:
				PopupClotheRewardController.CreateWithReward (ProductController.I.productsClothes.Find(x => x.id == this.sheet.rewardClothesId), delegate
				{
					BurnSheet(this.sheet);
					this.LoadWithSheet(this.sheet, true);
				});
				break;
			case SHEET_STATUS.NEVER_COMPLETED_AND_INCOMPLETE:
				SoundManager.I.PlaySound (AudioController.I.sfxUIButtonClick);
				var modal = ModalPanel.CreateI (ModalPanel.ModalPanelCreateOptions.Default);
				var modalDetails = new ModalPanelDetails ()
				{
					title = GameObjectTranslator.i18n ("Popup.AlbumClotheReward.Title"),
					question = GameObjectTranslator.i18n ("Popup.AlbumClotheReward.Info"),
					autoSFX = true,
				};
				modalDetails.button1Details = new EventButtonDetails ()
				{
					buttonTitle = GameObjectTranslator.i18n ("Word.Ok"),
				};
				modal.NewChoice (modalDetails);
				break;
			case SHEET_STATUS.EVER_COMPLETED_AND_COMPLETE:
				PopupRewardController.CreateWithReward (this.sheet.reward, TRANSACTION_TYPE.BURN_ALBUM_SHEET_REWARD,  GameObjectTranslator.i18n ("Word.YourReward"), delegate ()
				{
					BurnSheet(this.sheet);
					this.LoadWithSheet(this.sheet, true);
				});
				break;
			case SHEET_STATUS.EVER_COMPLETED_AND_INCOMPLETE:
				SoundManager.I.PlaySound (AudioController.I.sfxUIButtonClick);
				var modal2 = ModalPanel.CreateI (ModalPanel.ModalPanelCreateOptions.Default);
				var modalDetails2 = new ModalPanelDetails ()
				{
					title = GameObjectTranslator.i18n ("Popup.AlbumCashReward.Title"),
					question = GameObjectTranslator.i18n ("Popup.AlbumCashReward.Info"),
					autoSFX = true
				};
				modalDetails2.button1Details = new EventButtonDetails ()
				{
					buttonTitle = GameObjectTranslator.i18n ("Word.Ok")
				};
				modal2.NewChoice (modalDetails2);
				break;
		}
	}

	/// <summary>
	/// True only when every sticker has an entry with quantity above zero; a sheet with no stickers
	/// counts as complete.
	/// </summary>
	public bool SheetIsComplete(StickersSheet sheet)
	{
		foreach (var sticker in sheet.stickers)
		{
			if (PlayerController.I.stickersStatus.Find (x => x.idSticker == sticker.id && x.quantity > 0) == null)
			{
				return false;
			}
		}

		return true;
	}
		
}
