/*
 * Exercises spending and earning: reward popups and the cash bar's count-up, paying with diamonds
 * when coins run short, the starter pack's timer and purchase, new-item badges, the toast layer,
 * ad pacing, and CashTransactionsController's rules for locks, prices and subscriptions. Most
 * tests log in first, then assert on both PlayerController.I and the live UI objects that the
 * calls create.
 */
using System;
using System.Linq;
using UnityEngine;
using EasyMobile;
using UnityEngine.Advertisements;
using Xunit;

// Purchases, rewards and the shared popups.
public class PurchasesTests : GameTest
{
	static PlayerController P => PlayerController.I;

	/// <summary>
	/// Looks a product up by its type and id and casts it to that type.
	/// </summary>
	static T Product<T>(int id) where T : ProductObject => (T)ProductController.I.GetProductObjectById(typeof(T), id);

	/// <summary>
	/// Reads a number shown with thousands separators, so "1,500" gives 1500.
	/// </summary>
	static int Shown(UnityEngine.UI.Text t) => int.Parse(t.text.Replace(",", ""));

	[Fact]
	public void RewardPopupAddsCoinsThenDiamondsAndTheCashBarCountsUpToThem()
	{
		Login();
		CashBarController bar = SceneTable.CashBar(null);
		Run(0.1f);
		Assert.Equal("1,000", bar.coinsText.text);
		PopupRewardController.CreateWithReward(new Price(500, 0), TRANSACTION_TYPE.GENERIC_REWARD, "Reward").ClaimReward();
		Run(0.6f);
		Assert.Equal(1500, P.Coins);
		// Coins are credited at once, but after 0.6 seconds the bar is still counting up and shows
		// a value between the old 1000 and the new 1500.
		Assert.InRange(Shown(bar.coinsText), 1000, 1499);
		Run(2f);
		Assert.Equal("1,500", bar.coinsText.text);
		Assert.Null(Live<PopupRewardController>());

		PopupRewardController.CreateWithReward(new Price(0, 5), TRANSACTION_TYPE.GENERIC_REWARD, "Reward").ClaimReward();
		Run(2.5f);
		// Five diamonds take the starting 10 to 15, while coins stay at 1500.
		Assert.Equal(new[] { 15, 1500 }, new[] { Shown(bar.diamodsText), Shown(bar.coinsText) });
		Assert.Equal(15, P.Diamonds);
	}

	[Fact]
	public void ClothesTooDearArePaidWithDiamondsInThePopupAndTheWaitingSelectorShowsThemWorn()
	{
		Login();
		ShopsTests.Open<ClothesShopSceneController>("ClothesShopScene").slotControllers.Find(s => s.type == "hats").SelectForEdit();
		ClothesShopSelectorController selector = Live<ClothesShopSelectorController>();
		P.Coins = 5;
		selector.BuyProduct();
		PopupInsuficientsCoinsController popup = Live<PopupInsuficientsCoinsController>();
		// The hat costs more than the 5 coins left, so the popup offers it for one diamond, and
		// the buy button stays up until it is paid.
		Assert.Equal("1", popup.priceLabel.text);
		Assert.True(selector.buttonBuy.gameObject.activeSelf);
		popup.ForceBuy();
		Run(0.5f);
		// Only diamonds are spent: 10 becomes 9 and the 5 coins stay.
		Assert.Equal(new[] { 5, 9 }, new[] { P.Coins, P.Diamonds });
		Assert.True(P.boughtClothes.Find(x => x.id == 4).equipped);
		Assert.False(selector.buttonBuy.gameObject.activeSelf);
		Assert.True(selector.buttonUnequip.gameObject.activeSelf);
		Assert.Null(Live<PopupInsuficientsCoinsController>());
	}

	[Fact]
	public void StarterPackCountsDownAndItsRefusedPurchaseShowsTheFailureWithNothingGranted()
	{
		Login();
		GC.I().initialPackDateFrom = DateTime.Now.AddHours(-1);
		// The window ends two hours and thirty seconds ahead, so after a short run both timers
		// start with 02:00.
		GC.I().initialPackDateTo = DateTime.Now.AddHours(2).AddSeconds(30);
		InitialPackButtonController button = Engine.Spawn<InitialPackButtonController>("InitialPackButton");
		Run(0.1f);
		Assert.StartsWith("02:00:", button.timerValue.text);
		button.OpenInitialPack();
		Run(0.5f);
		PopupInitialPackController popup = Live<PopupInitialPackController>();
		Assert.StartsWith("02:00:", popup.timerValue.text);
		// No purchase was marked as granted, so billing refuses it. A failure modal appears, the
		// buy button stays usable, and no reward, money or IAP record follows.
		popup.BuyInitialPack();
		Assert.Equal(GameObjectTranslator.i18n("Popup.FailedPurchasingInitialPack.Title"), Live<ModalPanel>().title.text);
		Assert.True(popup.buyButton.interactable);
		Run(3f);
		Assert.Null(Live<PopupRewardController>());
		Assert.Equal(new[] { 1000, 10 }, new[] { P.Coins, P.Diamonds });
		Assert.Empty(P.boughtIAP);

		// Moving the end into the past makes the button destroy itself within the next second and
		// the popup read Expired.
		GC.I().initialPackDateTo = DateTime.Now.AddSeconds(-1);
		Run(1.1f);
		Assert.False(button);
		Assert.Equal(GameObjectTranslator.i18n("Word.Expired"), popup.timerValue.text);
	}

	[Fact]
	public void APaidStarterPackGivesItsCoinsDiamondsAndPacksOneAfterAnotherAndItsButtonGoes()
	{
		Login();
		SceneTable.CashBar(null);
		GC.I().initialPackDateFrom = DateTime.Now.AddHours(-1);
		GC.I().initialPackDateTo = DateTime.Now.AddHours(2);
		InitialPackButtonController button = Engine.Spawn<InitialPackButtonController>("InitialPackButton");
		InAppPurchasing.InitializePurchasing();
		// Marking this product as purchased lets the billing call succeed.
		InAppPurchasing.SetPurchased("starter_pack_s2");
		button.OpenInitialPack();
		Run(0.5f);
		Live<PopupInitialPackController>().BuyInitialPack();
		// The pack's rewards come as two reward popups and then a sticker pack popup, each claimed
		// before the next appears.
		Live<PopupRewardController>().ClaimReward();
		Run(2.5f);
		Live<PopupRewardController>().ClaimReward();
		Run(2.5f);
		Live<PopupStickersPackRewardController>().ClaimReward();
		Run(1.5f);
		// Starting from 1000 coins and 10 diamonds, the pack added 15000 coins, 300 diamonds and
		// three packs of id 3.
		Assert.Equal(new[] { 16000, 310, 3 }, new[] { P.Coins, P.Diamonds, P.boughtStickersPacks.Single(x => x.id == 3).currentQuantity });
		Assert.Single(P.boughtIAP, x => x.id == 3);
		Assert.False(button);
		Assert.Null(Live<PopupInitialPackController>());
	}

	[Fact]
	public void BadgesCountWhatIsNewAndHideAtZero()
	{
		Login();
		// Each badge object is named after its type and given that type to count.
		NotificationBadgeController Badge(NotificationBadgeController.VALUE_TYPE type) =>
			Engine.Spawn<NotificationBadgeController>(type.ToString(), b => b.valueType = type);
		var custom = Badge(NotificationBadgeController.VALUE_TYPE.CUSTOM);
		custom.SetBadgeCounter(4);
		var food = Badge(NotificationBadgeController.VALUE_TYPE.NEW_FOOD_BADGE);
		var hats = Badge(NotificationBadgeController.VALUE_TYPE.NEW_CLOTHES_HATS_BADGE);
		var games = Badge(NotificationBadgeController.VALUE_TYPE.NEW_MINIGAMES_BADGE);
		var blog = Badge(NotificationBadgeController.VALUE_TYPE.BLOG_PENDING_ENTRY);
		GC.I().newFood = new System.Collections.Generic.List<int> { 1, 2 };
		GC.I().newClothes = new System.Collections.Generic.List<int> { 4, 5, 7 };
		GC.I().newMinigames = new System.Collections.Generic.List<int> { 3 };
		GC.I().lastReadedBlogEntryId = 0;
		// After the wait the badges show two new foods, two hats among the three new clothes, one
		// new minigame, one unread blog entry and the custom 4.
		Run(1.3f);
		Assert.Equal(new[] { "2", "2", "1", "1", "4" }, new[] { food, hats, games, blog, custom }.Select(b => b.badgeText.text));
		// A negative custom count is shown as "!".
		custom.SetBadgeCounter(-1);

		GC.I().newFood.Clear();
		P.allMinigamesUnlocked = true;
		GC.I().lastReadedBlogEntryId = 3;
		Run(0.3f);
		// With nothing new left, those three badges hide themselves.
		Assert.All(new[] { food, games, blog }, b => Assert.False(b.gameObject.activeSelf));
		Assert.Equal("!", custom.badgeText.text);
	}

	[Fact]
	public void TheToastHidesItselfAfterItsTimeOrRunsItsTap()
	{
		// The last argument, 2, is how long the toast stays fully visible before fading.
		NotificationLayerController n = NotificationLayerController.CreateI("icon", "Title", "Text", null, 2);
		Assert.Equal("Title", n.notificationTitle.text);
		Run(1.9f);
		Assert.True(n);
		Assert.Equal(1f, n.GetComponent<CanvasGroup>().alpha, 2);
		// After its 2 seconds, a 0.6-second fade and a margin, the toast is destroyed.
		Run(0.2f + 0.6f + 0.1f);
		Assert.False(n);

		int taps = 0;
		NotificationLayerController toast = NotificationLayerController.CreateI("icon", "New food", "Apples", () => taps++);
		Run(0.5f);
		Assert.Equal("Apples", toast.notificationText.text);
		// A tap runs the callback once and closes the toast without waiting out its time.
		toast.OnClick();
		Run(1f);
		Assert.Equal(1, taps);
		Assert.False(toast);
	}

	[Fact]
	public void InterstitialsWaitTheirMinimumTimeAndNeverShowToNoAdsOrSubscribedPlayers()
	{
		Advertisement.Initialize("");
		// With two seconds as the minimum, the first request after 2.1 seconds is allowed but
		// answers only after about a second.
		GC.I().minTimeBetweenAds = 2;
		ShowResult? result = null;
		void Ask() { result = null; AdsController.I.ShowIntersitial(r => result = r); }
		Run(2.1f);
		Ask();
		Assert.Null(result);
		Run(1.1f);
		Assert.Equal(ShowResult.Finished, result);
		// Asked again at once, before two seconds have passed, the interstitial is skipped.
		Ask();
		Assert.Equal(ShowResult.Skipped, result);
		Run(2.1f);
		// No-ads, a subscription and offline mode each skip the interstitial even after the
		// minimum time.
		P.noAds = true;
		Ask();
		Assert.Equal(ShowResult.Skipped, result);
		P.noAds = false;
		P.subscribed = true;
		Ask();
		Assert.Equal(ShowResult.Skipped, result);
		P.subscribed = false;
		Environment.SetEnvironmentVariable("MIMITOS_OFFLINE", "1");
		Ask();
		Assert.Equal(ShowResult.Skipped, result);
		Environment.SetEnvironmentVariable("MIMITOS_OFFLINE", null);
		P.noAds = true;
		// Rewarded videos are not blocked by noAds. With true as the second argument the callback
		// finishes at once; without it, after about a second.
		AdsController.I.ShowRewardedVideo(r => result = r, true);
		Assert.Equal(ShowResult.Finished, result);
		result = null;
		AdsController.I.ShowRewardedVideo(r => result = r);
		Assert.Null(result);
		Run(1.1f);
		Assert.Equal(ShowResult.Finished, result);
	}

	[Fact]
	public void ALevelLockComesBeforeMissingCoinsAndNothingIsChargedWithoutPaying()
	{
		Login();
		P.Coins = 10;
		CashTransactionsController cash = CashTransactionsController.I;
		// Clothes 2 needs level 3, so the locked popup comes first and the missing coins are never
		// reported.
		Assert.Equal(PURCHASE_RESULT.NULL, cash.BuyClothes(Product<ClothesObject>(2), true));
		Assert.NotNull(Live<PopupProductLockedController>());
		Assert.Null(Live<PopupInsuficientsCoinsController>());
		Assert.Equal("3", Live<PopupProductLockedController>().levelLabel.text);
		// Locked food is refused without the coins popup, and nothing is charged or granted.
		Assert.Equal(PURCHASE_RESULT.NULL, cash.BuyFood(Product<FoodObject>(1), false, false));
		Assert.Null(Live<PopupInsuficientsCoinsController>());
		Assert.Equal(new[] { 10, 10 }, new[] { P.Coins, P.Diamonds });
		Assert.Null(P.boughtClothes.Find(x => x.id == 2));
		Assert.Empty(P.boughtFood);

		P.allFoodUnlocked = true;
		P.Coins = 100;
		// Once food is unlocked, food 3 takes 60 of the 100 coins.
		Assert.Equal(PURCHASE_RESULT.OK, cash.BuyFood(Product<FoodObject>(3), false, false));
		Assert.Equal(40, P.Coins);
	}

	[Fact]
	public void ConsumablesCountUpClothesAreChargedOnceAndDiamondPricesTakeDiamonds()
	{
		Login();
		CashTransactionsController cash = CashTransactionsController.I;
		cash.BuyPotion(Product<PotionObject>(1), true, false);
		cash.BuyPotion(Product<PotionObject>(1), true, false);
		BoughtPotionObject potion = P.boughtPotions.Single(x => x.id == 1);
		// Each potion 1 costs 3 diamonds. Two purchases take 10 to 4, bring both counts to 2 and
		// leave the coins alone.
		Assert.Equal(new[] { 2, 2, 4, 1000 }, new[] { potion.currentQuantity, potion.cumulativeQuantity, P.Diamonds, P.Coins });
		// Potion 4 is refused with no coins popup and no diamonds taken.
		Assert.Equal(PURCHASE_RESULT.NULL, cash.BuyPotion(Product<PotionObject>(4), true, false));
		Assert.Null(Live<PopupInsuficientsCoinsController>());
		Assert.Equal(4, P.Diamonds);

		cash.BuyClothes(Product<ClothesObject>(4), true);
		cash.BuyClothes(Product<ClothesObject>(4), true);
		// Buying clothes 4 again charges nothing: 1000 minus one 200 is 800, one record is kept,
		// and the last transaction is the -200.
		Assert.Equal(800, P.Coins);
		Assert.Single(P.boughtClothes, x => x.id == 4);
		Assert.Equal(-200, P.cashTransactions.Last().coinsAmount);

		P.subscribed = true;
		cash.MakePossitiveTransaction(TRANSACTION_TYPE.MINIGAME_REWARD, new Price(50, 0));
		cash.MakePossitiveTransaction(TRANSACTION_TYPE.GENERIC_REWARD, new Price(50, 0));
		// For a subscribed player the two 50-coin rewards add 150, more than their face value of
		// 100.
		Assert.Equal(950, P.Coins);
	}

	[Fact]
	public void AFarmItemFindsItsProductAndTakesItsSlotFromTheOneBefore()
	{
		Login();
		ProductController.I.productsFarm.AddRange(new[] { new FarmObject { id = 1, slotName = "a" }, new FarmObject { id = 2, slotName = "a" }, new FarmObject { id = 3, slotName = "b" } });
		foreach (int id in new[] { 1, 2, 3 }) P.boughtFarm.Add(new BoughtFarmObject { id = id });
		// GetProductObject returns the very instance held in productsFarm.
		Assert.Same(ProductController.I.productsFarm[0], P.boughtFarm[0].GetProductObject());
		P.boughtFarm[0].Equip();
		P.boughtFarm[2].Equip();
		P.boughtFarm[1].Equip();
		// Items 1 and 2 share slot a, so equipping 2 unequips 1, while 3 in slot b stays equipped.
		Assert.Equal(new[] { false, true, true }, P.boughtFarm.Select(x => x.Equipped()));
	}
}
