/*
 * Drives the player account scene: a level-up reached through AddExp, renaming through the nick
 * modal, and the settings and credits panels. The level-up test waits on timed runs, first for the
 * switch to the account scene and then for the animated level-up panel.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class PlayerAccountTests : GameTest
{
	[Fact]
	public void ALevelUpAnimatesToTheNewLevelGivesItsPackAndListsWhatItUnlocked()
	{
		Login();
		// Exactly the total experience for level 2 lifts the player to that level and fills the
		// new-item lists. newFood is also kept in PlayerPrefs, joined by '|'.
		PlayerController.I.AddExp(PlayerController.I.GetLevelData(2).totalExpForLevel, false);
		Assert.Equal(2, PlayerController.I.Level);
		Assert.Equal(new[] { 3, 6 }, GC.I().newFood);
		Assert.Equal(new[] { 2, 7, 9 }, GC.I().newClothes); // 2 is new in the catalogue
		Assert.Equal(new[] { 6, 7, 19, 39 }, GC.I().newDecorations); // 6, 7 and 19 are new in the catalogue
		Assert.Equal(new[] { 3 }, GC.I().newMinigames);
		Assert.Equal("3|6", PlayerPrefs.GetString("newFood"));
		// The close button stays disabled while the level-up animation plays and is usable again
		// by the end of the next 5.5 seconds.
		Run(0.5f);
		Assert.Equal("PlayerAccountScene", Scene);
		Assert.Equal("1", SceneLoader.I.GetParam("levelUp"));
		Assert.False(Live<PlayerAccountSceneController>().closeButton.interactable);
		Run(5.5f);

		UIPanelLevelUp panel = Live<UIPanelLevelUp>();
		Assert.Equal("2", panel.levelLabel.text);
		// The sticker pack at index 1 of the level path's list is granted once.
		Assert.Equal(1, PlayerController.I.boughtStickersPacks.Single(x => x.id == Live<LevelPathController>().stickersPacksIds[1]).currentQuantity);
		// "x2" matches the two ids in newFood.
		Assert.Equal("x2", panel.foodBadgeCount.text);
		Assert.True(panel.glassesNewsContainer.activeSelf && panel.jacketsNewsContainer.activeSelf && panel.minigamesNewsContainer.activeSelf);
		Assert.False(panel.hatsNewsContainer.activeSelf);
		Assert.True(Live<PlayerAccountSceneController>().closeButton.interactable);
		Assert.Equal("idle_happy", panel.character.characterAnimationController.GetComponent<SkeletonAnimation>().AnimationState.GetCurrent(0).Animation.Name);
	}

	/// <summary>
	/// Opens the nick modal, types the name, confirms it and runs a second so that the result is
	/// shown.
	/// </summary>
	static void TypeNick(string nick)
	{
		Live<PlayerAccountSceneController>().ChangueNick();
		ModalPanel modal = Live<ModalPanel>();
		modal.inputField.text = nick;
		modal.button1.onClick.Invoke();
		Run(1);
	}

	[Fact]
	public void AValidNickIsShownAndKeptAnInvalidOneIsRefused()
	{
		Login();
		Enter("PlayerAccountScene");
		TypeNick("Rex");
		Assert.Equal("Rex", Live<PlayerAccountSceneController>().nick.text);
		Assert.Equal("Rex", Saved().nick);

		// Two letters, an @, a ; with --, and sixteen letters are each refused with an Invalid
		// name modal that must be closed before the next try; the three-letter Rex was accepted.
		foreach (string bad in new[] { "Re", "Rex@home", "a;--drop", "SixteenLetters16" }) {
			TypeNick(bad);
			Assert.Equal("Invalid name", Live<ModalPanel>().title.text);
			Live<ModalPanel>().button1.onClick.Invoke();
			Run(1);
		}
		Assert.Equal("Rex", PlayerController.I.Nick);
	}

	[Fact]
	public void SettingsOpenTheCreditsScrollAndBackGoesHome()
	{
		Login();
		Enter("PlayerAccountScene");
		PlayerAccountSceneController account = Live<PlayerAccountSceneController>();
		account.OpenSettings();
		Assert.True(account.settingsPanel.activeSelf);
		account.settingsPanel.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
		UIPanelCredits credits = Live<UIPanelCredits>();
		// A content height of 1000 leaves room to scroll, so after a second the content's y has
		// moved above zero without any input.
		credits.scrollRect.content.sizeDelta = new Vector2(0, 1000);
		Run(1);
		Assert.True(credits.scrollRect.content.localPosition.y > 0);
		account.GoBack();
		Run(0.1f);
		Assert.Equal("MainScene", Scene);
	}
}
