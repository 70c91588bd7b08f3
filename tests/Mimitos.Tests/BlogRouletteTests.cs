/*
 * Drives the blog scene, the roulette popup, the unlock-all panel and the reward popups against
 * the test server. Each test logs in, opens a scene or popup and presses its buttons through their
 * handlers or onClick. It then checks the labels and the player's state, and, where a request goes
 * out, what the server now returns or logs. Until runs frames in real time while requests finish.
 */
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The blog, the roulette, the unlock-all offer and the prize popups.
public class BlogRouletteTests : GameTest
{
	static JSONNode ServerEntry(int id)
	{
		// Logs in again only to read the server's current blog entries, then picks the entry with
		// that id.
		string answer = null;
		ServerController.I.Login(ok => answer = ok, null);
		Until(() => answer != null);
		return JSON.Parse(answer)["blogEntries"].AsArray.Children.First(e => e["id"].AsInt == id);
	}

	[Fact]
	public void BlogMovesBetweenEntriesAndALikeReachesTheServer()
	{
		Login();
		BlogSceneController blog = ShopsTests.Open<BlogSceneController>("BlogScene");
		// The blog opens on entry 3. NextEntry moves to an older entry with both buttons enabled,
		// and PreviousEntry returns to 3, whose second text is empty.
		Assert.Equal(3, blog.currentEntry.id);
		blog.NextEntry();
		Assert.Equal("New minigames", blog.titleLabel.text);
		Assert.Equal("Win trophies in the daily rankings!", blog.text2Label.text);
		Assert.True(blog.previousButton.interactable && blog.nextButton.interactable);
		blog.PreviousEntry();
		Assert.Equal(3, blog.currentEntry.id);
		Assert.Equal("", blog.text2Label.text);
		// A like shows 6 at once. The button stays disabled until the request ends, and then the
		// server reports the entry liked with 6 likes.
		blog.SetLike();
		Assert.Equal("6", blog.likesCountLabel.text);
		Until(() => blog.likeButton.interactable);
		Assert.Equal(1, ServerEntry(3)["liked"].AsInt);
		Assert.Equal(6, ServerEntry(3)["likes"].AsInt);
	}

	[Fact]
	public void ReadingOlderEntriesKeepsTheNewestReadAndTheRefusedSubscriptionShowsItsFailure()
	{
		Login();
		BlogSceneController blog = ShopsTests.Open<BlogSceneController>("BlogScene");
		ModalPanel advert = Live<ModalPanel>();
		Assert.Equal(GameObjectTranslator.i18n("Popup.SubscriptionAdvert.Title"), advert.title.text);
		// Pressing the advert's first button leaves entry 1 on screen. The last-read id stays 3 in
		// both the controller and PlayerPrefs, so reading older entries does not lower it.
		advert.button1.onClick.Invoke();
		Run(0.5f);
		Assert.Equal(1, blog.currentEntry.id);
		Assert.Equal(3, GC.I().lastReadedBlogEntryId);
		Assert.Equal(3, PlayerPrefs.GetInt("lastReadedBlogEntryId"));
		// Billing refuses the subscription, so the failure modal opens, the player stays
		// unsubscribed and the top content stays visible.
		blog.SubscribePressed();
		Assert.Equal(GameObjectTranslator.i18n("Popup.FailedPurchasingSubscription.Title"), Live<ModalPanel>().title.text);
		Assert.False(PlayerController.I.subscribed);
		Assert.True(blog.topContent.activeSelf);
	}

	[Fact]
	public void RouletteSpinsAfterTheVideoAndGivesThePrize()
	{
		Login();
		SceneTable.CashBar(null);
		PopupRouletteController roulette = SceneTable.RoulettePopup(null);
		roulette.OpenPanel();
		Run(0.5f);
		Assert.True(roulette.spinButton.interactable);
		// Summing coins and diamonds first lets the gain show up as a difference, whichever
		// currency the prize pays.
		int cash = PlayerController.I.Coins + PlayerController.I.Diamonds;
		roulette.ShowVideoReward();
		Run(1.2f);
		// The close button is locked while the wheel turns and freed after the claim. The gain
		// must equal both the popup's label and one of the roulette prizes.
		Assert.False(roulette.closeButton.interactable);
		Run(4.5f);
		PopupRewardController reward = Live<PopupRewardController>();
		reward.ClaimReward();
		Run(2.5f);
		int gained = PlayerController.I.Coins + PlayerController.I.Diamonds - cash;
		Assert.Equal(reward.priceLabel.text, gained.ToString());
		Assert.Contains(RouletteController.I.roulettePrizes, p => p.prize.GetValue() == gained);
		Assert.True(roulette.closeButton.interactable);
	}

	[Fact]
	public void FeedbackAnswerToTheRatingIsSentToTheServerAndRewarded()
	{
		Login();
		PopupRouletteController roulette = SceneTable.RoulettePopup(null);
		// Calls the rating callback as the store-review library would, with the feedback answer.
		Send(roulette, "RatingCallback", EasyMobile.StoreReview.UserAction.Feedback);
		ModalPanel modal = Live<ModalPanel>();
		// A fresh GUID makes the text unique, so finding it in a server feedback log shows this
		// test's message arrived.
		string text = "feedback " + System.Guid.NewGuid();
		modal.inputField.text = text;
		modal.button1.onClick.Invoke();
		Assert.Equal("20", Live<PopupRewardController>().priceLabel.text);
		// Polls every mimitos-server-* folder under the temp path until one feedback.log contains
		// the text, failing after ten seconds.
		Until(() => Directory.GetDirectories(Path.GetTempPath(), "mimitos-server-*")
			.Select(d => Path.Combine(d, "feedback.log")).Any(f => File.Exists(f) && File.ReadAllText(f).Contains(text)));
	}

	[Fact]
	public void UnlockAllOfferIsRefusedByBillingWithNothingUnlocked()
	{
		Login();
		UIPanelUnlockAllGames panel = SceneTable.Panel<UIPanelUnlockAllGames>("UIPanelUnlockAllGames", null);
		bool unlockedCalled = false;
		panel.OpenPanel(() => unlockedCalled = true);
		Run(0.5f);
		// Billing refuses the purchase and the failure modal opens. Once the modal is dismissed,
		// the panel closes without running the callback, unlocking games or recording any
		// purchase.
		panel.PurchaseIAP();
		ModalPanel modal = Live<ModalPanel>();
		Assert.Equal(GameObjectTranslator.i18n("Popup.FailedPurchasingUnlockAllGames.Title"), modal.title.text);
		modal.button1.onClick.Invoke();
		Run(1f);
		Assert.False(unlockedCalled);
		Assert.False(panel.gameObject.activeSelf);
		Assert.False(PlayerController.I.allMinigamesUnlocked);
		Assert.Empty(PlayerController.I.boughtIAP);
	}

	[Fact]
	public void GlobalTrophiesPrizeTheServerRefusesGivesNothingAndStaysPending()
	{
		Login();
		PlayerController.I.status.globalTrophies = 20;
		// A pending prize of two of pack 1. With the player at 20 global trophies, the popup shows
		// "2" packs and "10" trophies.
		PlayerController.PendingPrize prize = new PlayerController.PendingPrize { id = 1, stickersPackId = 1, stickersPackAmount = 2, type = "GLOBAL_TROPHIES_PRIZE" };
		PlayerController.I.pendingPrizes.Add(prize);
		PopupGlobalTrophiesRewardController popup = PopupGlobalTrophiesRewardController.Create(prize);
		Assert.Equal(new[] { "2", "10" }, new[] { popup.stickersPacksAmount.text, popup.trophiesLabel.text });
		// The server refuses the claim, so the internet-required modal opens, no pack is added and
		// the prize stays pending.
		popup.ClaimReward();
		Until(() => Live<ModalPanel>() != null);
		Assert.Equal(GameObjectTranslator.i18n("Popup.InternetRequired.Title"), Live<ModalPanel>().title.text);
		Assert.Empty(PlayerController.I.boughtStickersPacks);
		Assert.Single(PlayerController.I.pendingPrizes);
	}

	[Fact]
	public void DailyRankingResultsAreListedByPositionAndMarkedNotified()
	{
		Login();
		SceneTable.Labels(((GameObject)Resources.Load("Prefabs/PopupDailyRankingsResults")).AddComponent<PopupDailyRankingResultsController>().resultElement,
			"LabelScoreValue", "LabelTrophiesValue", "LabelPosition", "MinigameIcon");
		int game = MinigameDataController.I.minigames[0].id;
		// The results go in out of order, position 4 before 1. The popup lists them as 1º then 4º,
		// formats 3200 as "3,200" and marks every result notified.
		MinigameDataController.I.dailyRankingResults.Add(new MinigameDataController.DailyRankingResult { idMinigame = game, position = 4, trophies = 2, dailyRecordScore = 1500 });
		MinigameDataController.I.dailyRankingResults.Add(new MinigameDataController.DailyRankingResult { idMinigame = game, position = 1, trophies = 10, dailyRecordScore = 3200 });
		PopupDailyRankingResultsController popup = PopupDailyRankingResultsController.Create();
		Transform[] rows = popup.resultContainer.transform.Cast<Transform>().ToArray();
		Assert.Equal(new[] { "1º", "4º" }, rows.Select(r => r.gameObject.FindObject("LabelPosition").GetComponent<Text>().text));
		Assert.Equal("3,200", rows[0].gameObject.FindObject("LabelScoreValue").GetComponent<Text>().text);
		Assert.All(MinigameDataController.I.dailyRankingResults, r => Assert.Equal(1, r.notified));
		popup.HidePanel();
		Run(0.5f);
		Assert.False(popup.gameObject.activeSelf);
	}
}
