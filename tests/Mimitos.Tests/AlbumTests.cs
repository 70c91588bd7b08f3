/*
 * Drives the album scene through the game's own controllers. Each test logs in, seeds the player's
 * stickers or packs directly on PlayerController, enters AlbumScene and calls the scene's handlers
 * as buttons would. Run advances frames so tweens and popups settle between steps. The checks read
 * both live objects and the saved game file, so saving is checked along with the screen. The
 * helpers seed sticker counts, look up a pack in the product catalogue and find the on-screen
 * element for a sticker id.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// AlbumScene: the sheets, the sticker packs and the sheet prizes.
public class AlbumTests : GameTest
{
	/// <summary>
	/// Appends one status entry per id, each with the same quantity; it does not merge with entries
	/// already on the player.
	/// </summary>
	static void Stickers(int quantity, params int[] ids)
	{
		foreach (int id in ids) PlayerController.I.stickersStatus.Add(new PlayerController.StickerStatus { idSticker = id, quantity = quantity });
	}

	static StickersPackObject Pack(int id)
	{
		return ProductController.I.productsStickersPacks.Find(x => x.id == id);
	}

	static StickerElementController Sticker(int id)
	{
		// First throws when no element for that id is in the scene, so a missing sticker fails the
		// test at once.
		return UnityEngine.Object.FindObjectsOfType<StickerElementController>().First(x => x.sticker.id == id);
	}

	[Fact]
	public void EntersOnTheNamedSheetShowsItsStickersAndSwipesToTheNearest()
	{
		Login();
		Stickers(2, 7);
		Enter("AlbumScene", "sheet", "1");
		StickersSheetSelectorController selector = Live<StickersSheetSelectorController>();
		// Entering with sheet "1" opens the second of two sheets: the paginator reads "2/2" and
		// the panel sits one page width to the left, at x -1080.
		Assert.Equal("2/2", selector.paginator.text);
		Assert.Equal(-1080f, selector.panel.anchoredPosition.x);
		// Sticker 7 was seeded with two copies, so its image shows and its label reads "2".
		// Sticker 8 was not seeded, so only its id shows and it has no badge.
		Assert.Equal("2", Sticker(7).quantityLabel.text);
		Assert.True(Sticker(7).stickerImage.gameObject.activeSelf);
		Assert.True(Sticker(8).idLabel.gameObject.activeSelf);
		Assert.False(Sticker(8).badge.gameObject.activeSelf);

		selector.StartDrag();
		// Dropped at x -300, the panel is nearer page 0 (300 away) than page 1 (780 away). After
		// the release it settles near 0 and the paginator reads "1/2".
		selector.panel.anchoredPosition = new Vector2(-300, 0);
		Run(0.1f);
		selector.EndDrag();
		Run(2);
		Assert.Equal("1/2", selector.paginator.text);
		Assert.True(selector.panel.anchoredPosition.x > -5);
	}

	[Fact]
	public void BuyingAPackSpendsDiamondsAndAddsItUntilTheyRunOut()
	{
		Login();
		Enter("AlbumScene");
		Live<AlbumSceneController>().ShowStickersPacksShop();
		UIPanelStickersPacksShop shop = Live<UIPanelStickersPacksShop>();
		StickersPackElement special = shop.stickersPacks[1];
		// The second pack costs 5 diamonds and the player starts with 10. Two buys succeed and the
		// third is refused, so diamonds end at 0 and two packs are owned, on screen and in the
		// saved file.
		Assert.Equal("5", special.labelPrice.text);
		for (int i = 0; i < 3; i++) shop.BuyStickersPack(special);

		Assert.Equal(0, PlayerController.I.Diamonds);
		Assert.Equal(2, PlayerController.I.boughtStickersPacks.Single(x => x.id == 2).currentQuantity);
		Assert.Equal("2", special.quantityLabel.text);
		Assert.Equal(2, Saved().boughtStickersPacks.Single(x => x.id == 2).currentQuantity);
		shop.HidePanel();
		Run(0.5f);
		// Once the shop closes, the stack shows one active pack object per owned pack.
		Assert.Equal(2, Live<StickersPacksStackController>().stackOfStickersPacks.Count(x => x.gameObject.activeSelf));
	}

	[Fact]
	public void OpeningAPackAddsStickersOfItsQualitiesSavesAndShowsThemNewOnlyUntilDone()
	{
		Login();
		// Grants pack 3 through the cash controller before the scene loads, so the stack starts
		// with one pack to open.
		CashTransactionsController.I.BuyStickersPack(Pack(3), false, true);
		Enter("AlbumScene");
		StickersPacksStackController stack = Live<StickersPacksStackController>();
		stack.OpenStickersPack(null);
		Run(4);

		Assert.Equal(0, PlayerController.I.boughtStickersPacks.Single().currentQuantity);
		// Expands each owned sticker by its quantity and maps it to its quality through the
		// album's sheets. Pack 3 must give 4 common, 2 special and 1 unique, 7 in all, and the
		// saved file must hold the same 7.
		var qualities = PlayerController.I.stickersStatus.SelectMany(s => Enumerable.Repeat(AlbumController.I.stickersSheets.SelectMany(x => x.stickers).Single(x => x.id == s.idSticker).quality, s.quantity));
		Assert.Equal(new[] { 4, 2, 1 }, new[] { STICKER_QUALITY.COMMON, STICKER_QUALITY.SPECIAL, STICKER_QUALITY.UNIQUE }.Select(q => qualities.Count(x => x == q)));
		Assert.Equal(7, Saved().stickersStatus.Sum(x => x.quantity));
		Assert.True(stack.buttonDone.gameObject.activeSelf);
		int first = PlayerController.I.stickersStatus[0].idSticker;
		stack.Done();
		Run(0.5f);
		// The first opened sticker carries the new badge right after Done. Loading the scene again
		// clears it, so the badge lasts only for the visit that opened the pack.
		Assert.True(Sticker(first).badgeNew.gameObject.activeSelf);
		Assert.Empty(GameObject.FindGameObjectsWithTag("StickerPrizeElement"));
		SceneLoader.I.Load("AlbumScene");
		Run(0.1f);
		Assert.False(Sticker(first).badgeNew.gameObject.activeSelf);
	}

	[Fact]
	public void ACompleteSheetGivesItsClothesThenItsCoinsOnTheNextBurn()
	{
		Login();
		// Two copies of each of stickers 1 to 6 complete the sheet twice over.
		Stickers(2, 1, 2, 3, 4, 5, 6);
		Enter("AlbumScene");
		int coins = PlayerController.I.Coins;
		AlbumPrizeButtonContoller prize = Live<AlbumPrizeButtonContoller>();
		// The first burn gives clothes item 30 and takes one copy of every sticker, leaving 1
		// each. The second burn gives 300 coins, takes the last copies and records two burns for
		// the sheet.
		prize.ButtonPressed();
		Live<PopupClotheRewardController>().ClaimReward();
		Run(1);
		Assert.NotNull(PlayerController.I.boughtClothes.Find(x => x.id == 30));
		Assert.Equal(1, PlayerController.I.stickersStatus[0].quantity);
		Assert.Equal("1", Sticker(1).quantityLabel.text);

		prize.ButtonPressed();
		Live<PopupRewardController>().ClaimReward();
		Run(3);
		Assert.Equal(coins + 300, PlayerController.I.Coins);
		Assert.Equal(2, Saved().albumSheetsStatus.Single().timesBurned);
		Assert.All(PlayerController.I.stickersStatus, x => Assert.Equal(0, x.quantity));
	}

	[Fact]
	public void AnIncompleteSheetShowsItsInfoAndGivesNothing()
	{
		Login();
		// With one sticker short of the sheet, the prize button only opens the info modal. It
		// records no sheet status and leaves all 5 copies in place.
		Stickers(1, 1, 2, 3, 4, 5);
		Enter("AlbumScene");
		Live<AlbumPrizeButtonContoller>().ButtonPressed();
		Run(1);
		Assert.Equal("Clothes prize", Live<ModalPanel>().title.text);
		Assert.Null(Live<PopupClotheRewardController>());
		Assert.Empty(PlayerController.I.albumSheetsStatus);
		Assert.Equal(5, PlayerController.I.stickersStatus.Sum(x => x.quantity));
	}

	[Fact]
	public void TheStickersPackRewardPopupGivesItsPacks()
	{
		Login();
		Enter("AlbumScene");
		bool called = false;
		// The popup grants 2 of pack 1 and runs the callback, while diamonds stay at their
		// starting 10.
		PopupStickersPackRewardController.CreateWithReward(Pack(1), 2, "Reward", () => called = true).ClaimReward();
		Run(0.5f);
		Assert.True(called);
		Assert.Equal(2, PlayerController.I.boughtStickersPacks.Single(x => x.id == 1).currentQuantity);
		Assert.Equal(10, PlayerController.I.Diamonds);
	}
}
