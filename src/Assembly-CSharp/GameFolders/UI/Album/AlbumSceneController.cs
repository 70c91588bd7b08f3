/*
 * Drives the album scene: on start it requests an interstitial ad and shows the sticker sheet
 * selector, going back loads the main scene, and opening the packs shop plays a click sound first.
 */
using UnityEngine;
using System.Linq;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class AlbumSceneController : GenericSceneController
{
	public StickersSheetSelectorController stickersSheetsSelector;
	public UIPanelStickersPacksShop StickersPacksShop;
	public StickersPacksStackController stickersPacksStackController;

	override public void GoBack()
	{
		SceneLoader.I.Load ("MainScene");
	}

	public void ShowStickersPacksShop()
	{
		SoundManager.I.PlaySound (AudioController.I.sfxUIButtonClick);
		// The callback handed to the shop reloads the pack stack whenever the shop invokes it.
		StickersPacksShop.OpenPanel (delegate
		{
			stickersPacksStackController.Load ();
		});
	}
		
	void Start()
	{
		AdsController.I.ShowIntersitial (delegate(ShowResult obj) {
			Debug.Log ("Ad from Album showed");
		});
		this.stickersSheetsSelector.Show ();
	}
}
