/*
 * Shows one album slot. Load finds the sticker whose id is written in the slot's label, then uses
 * the player's sticker record either to show the artwork with a count badge, grey it out, or leave
 * only the numbered empty frame. Owned special or unique stickers get a looping colour tween on
 * their background, and newly gained ones get a pulsing badge.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StickerElementController : MonoBehaviour
{
	public Image stickerImage;
	public Image stickerBg;
	public Image badge;
	public Image badgeNew;
	public Sticker sticker;
	public Text quantityLabel;
	public Text idLabel;
	private Material ownMaterial;

	public void Load(STICKERS_SHEETS sheet)
	{
		// The id comes from the label text with '#' removed, e.g. '#12' parses to 12. The label
		// must hold that number before every Load; it is hidden afterwards but keeps its text.
		this.sticker = AlbumController.I.stickersSheets.Find (x => x.id == (int) sheet).stickers.Find (x => x.id == int.Parse(this.idLabel.text.Replace ("#", string.Empty)));

		if (this.sticker == null)
		{
			Debug.Log ("e");
		}

		var aux = PlayerController.I.stickersStatus.Find (x => x.idSticker == this.sticker.id);

		// Has
		if (aux != null)
		{
			this.stickerBg.GetComponent<Outline> ().enabled = false;
			this.idLabel.gameObject.SetActive (false);


			// The material is copied once per slot so the grayscale setting affects only this
			// image.
			if (this.ownMaterial == null) this.ownMaterial = Instantiate (this.stickerImage.material);
			// An entry with quantity 0 means the sticker was owned but spent, so it shows grey at
			// half alpha.
			if (aux.quantity == 0)
			{
				this.ownMaterial.SetFloat("_GrayscaleAmount", 1);
				this.stickerImage.material = this.ownMaterial;
				var auxColor = this.stickerImage.color;
				auxColor.a = 0.5f;
				this.stickerImage.color = auxColor;
			} else
			{
				this.ownMaterial.SetFloat("_GrayscaleAmount", 0);
				this.stickerImage.material = this.ownMaterial;
				var auxColor = this.stickerImage.color;
				auxColor.a = 1;
				this.stickerImage.color = auxColor;
			}

			this.badge.gameObject.SetActive (true);
			this.stickerImage.gameObject.SetActive (true);
			this.quantityLabel.text = aux.quantity.ToString ();

			// Stops running background tweens and resets the background to white before the
			// quality glow, so repeated loads don't stack tweens.
			DOTween.Kill(this.stickerBg);
			this.stickerBg.DOColor (new Color(1, 1, 1, 1), 0.1f).OnComplete (delegate ()
															   {
				if (aux.quantity > 0)
				{ // Sticker has a quantity greather than 0
					if (this.sticker.quality == STICKER_QUALITY.SPECIAL && !DOTween.IsTweening (this.stickerBg))
					{
						this.stickerBg.DOColor (Util.HexToColor("FFED00"), 0.9f).SetLoops (-1, LoopType.Yoyo);
					} else if (this.sticker.quality == STICKER_QUALITY.UNIQUE && !DOTween.IsTweening (this.stickerBg))
					{
						this.stickerBg.color = Util.HexToColor("FFED00");
						this.stickerBg.DOColor (Util.HexToColor("FF00ED"), 0.9f).SetLoops (-1, LoopType.Yoyo);
					}
				}
			});

			if (GC.I ().newStickers.Contains (aux.idSticker))
			{ // On new stickers
				Debug.Log ("New Sticker");
				this.badgeNew.gameObject.SetActive (true);
				// The guard keeps repeated loads from starting a second scale loop.
				if (!DOTween.IsTweening (this.badgeNew.GetComponent<RectTransform> ()))
					this.badgeNew.GetComponent<RectTransform> ().DOScale (new Vector3 (1.25f, 1.25f, 1.25f), 0.9f).SetLoops (-1, LoopType.Yoyo);
			} else {
				this.badgeNew.gameObject.SetActive (false);
			}
		} else
		{
			this.badgeNew.gameObject.SetActive (false);
			this.idLabel.gameObject.SetActive (true);
			this.badge.gameObject.SetActive (false);
			this.stickerImage.gameObject.SetActive (false);
			this.stickerBg.GetComponent<Outline> ().enabled = true;
		}
	}
}
