/*
 * Drives the start-up scenes through whole runs and checks where each path lands: the first-run
 * intro and naming, a saved game of the current save version, offline starts, nick checks, a
 * forced reload of the server save and the older IntroScene. Each test loads a scene, advances
 * play with Run, then reads the live controllers and singletons. Open, Name, SavedGame and Modal
 * are the shared steps, and a save must be seeded before Open reads it. Tests that need the server
 * start ServerStandIn first, and offline ones set MIMITOS_OFFLINE to 1.
 */
using System;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start: LoadingScene (and the older IntroScene) from a first run or a saved game to MainScene.
public class StartTests : GameTest
{
	/// <summary>
	/// Loads LoadingScene, runs it for the given seconds and returns its live controller. About 0.1
	/// s reaches the nick screen or loading bar, and 3 s lets a saved game reach MainScene.
	/// </summary>
	static LoadingSceneController Open(float seconds)
	{
		SceneManager.LoadScene("LoadingScene");
		Run(seconds);
		return Live<LoadingSceneController>();
	}

	/// <summary>
	/// Types the nick and presses the button as a player would; the check and the scene change only
	/// show after later Run calls.
	/// </summary>
	static void Name(LoadingSceneController loading, string nick)
	{
		loading.textInput.text = nick;
		loading.SetNickButtonPressed();
	}

	// Tom's game (1234 coins), saved by a game of that save version.
	static void SavedGame(int saveVersion)
	{
		SavedGame(p => {
			p.id = 7;
			p.Nick = "Tom";
			p.Coins = 1234;
			// The save version sits beside the player data, so a test can pass the current version
			// or 0, which counts as another version.
			PlayerPrefs.SetInt("REALSaveGameVersion", saveVersion);
		});
	}

	/// <summary>
	/// Fails unless the live modal has this title and sits under ModalCanvas, then returns it so
	/// the caller can press a button.
	/// </summary>
	static ModalPanel Modal(string title)
	{
		ModalPanel modal = Live<ModalPanel>();
		Assert.Equal(title, modal.title.text);
		Assert.Equal("ModalCanvas", modal.transform.parent.name);
		return modal;
	}

	// The server gives the new player an id, the catalogues, the settings and its time.
	[Fact]
	public void AFirstRunPlaysTheIntroAndTheNamedPetEntersMainSceneWithItsSaveOnTheServer()
	{
		ServerStandIn.Start();
		// At 7.5 s the intro has played through to the adopt popup idling.
		LoadingSceneController loading = Open(7.5f);
		Assert.True(loading.introCanvas.activeSelf);
		Assert.Equal(GameController.TUTORIAL_STEP.STEP_000_INITIAL, GC.I().currentTutorialStep);
		Assert.Equal(1f, loading.popupAdopt.GetComponent<CanvasGroup>().alpha);
		Assert.Equal("popup_idle", loading.popupAnimation.AnimationState.GetCurrent(0).Animation.Name);

		Name(loading, "Rex");
		Run(10);
		Assert.Equal("MainScene", Scene);
		Assert.Equal("Rex", PlayerController.I.Nick);
		Assert.True(GC.I().introViewed);
		Assert.NotEmpty(PlayerController.I.boughtDecoration);
		Assert.NotEmpty(PlayerController.I.pushUserId);
		string saved = null;
		ServerController.I.LoadGame(s => saved = s, null);
		// LoadGame answers through its callback, so saved stays null until this Run lets the reply
		// arrive.
		Run(0.5f);
		Assert.Equal("Rex", JSON.Parse(saved)["nick"].Value);
		Assert.Equal(PlayerController.I.boughtClothes.Count, JSON.Parse(saved)["boughtClothes"].Count);

		Assert.True(PlayerController.I.id > 0);
		Assert.Equal(6, ProductController.I.productsFood.Count);
		Assert.Equal(20, ProductController.I.productsFood.Find(x => x.id == 1).price.Coins);
		Assert.Equal(13, ProductController.I.productsClothes.Count);
		Assert.Equal(8, MinigameDataController.I.minigames.Count);
		Assert.Equal(3, MinigameDataController.I.globalTrophiesPrizes.Count);
		DateTime today = DateTime.UtcNow.Date;
		// This counts whole UTC days since the Unix epoch, so the epoch day gives 0 and the next
		// day gives 1.
		Assert.Equal((int)(today - DateTime.UnixEpoch).TotalDays, GC.I().idDailyEvent);
		// today comes from UtcNow.Date, so its Kind is Utc and the offset is zero. That makes this
		// value the coming UTC midnight in Unix seconds.
		Assert.Equal(new DateTimeOffset(today.AddDays(1)).ToUnixTimeSeconds(), GC.I().nextDailyRanking);
		Assert.InRange(GC.I().serverTime, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);
		Assert.Equal(TimeSpan.FromDays(3), GC.I().initialPackDateTo - GC.I().initialPackDateFrom);
		Assert.Equal(LOG_TYPE.NONE, GC.I().remoteLogLevel);
	}

	// intro4's Spine Complete starts a DOTween sequence: the adopt popup after its 0.5 s interval (fading in 0.4 s),
	// then, 1.4 s later, the pet's popup animation.
	[Fact]
	public void TheIntrosCompleteEventStartsTheAdoptSequenceAtItsTimes()
	{
		// At 3.9 s intro4 is still playing, and its Complete event has not yet started the
		// sequence.
		LoadingSceneController loading = Open(3.9f);
		Assert.Equal("intro4", loading.popupIntro.AnimationState.GetCurrent(0).Animation.Name);
		Run(0.5f);
		Assert.False(loading.popupAdopt.activeSelf);
		// At 4.65 s the popup is on and still fading, so its alpha lies strictly between the ends.
		Run(0.25f);
		Assert.True(loading.popupAdopt.activeSelf);
		Assert.InRange(loading.popupAdopt.GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
		// At 5.75 s the fade is done but the 1.4 s wait is not, so the pet's animation object is
		// still off.
		Run(1.1f);
		Assert.Equal(1f, loading.popupAdopt.GetComponent<CanvasGroup>().alpha);
		Assert.False(loading.popupAnimation.gameObject.activeSelf);
		Run(0.2f);
		Assert.Equal("popup", loading.popupAnimation.AnimationState.GetCurrent(0).Animation.Name);
		Run(1f);
		Assert.Equal("popup_idle", loading.popupAnimation.AnimationState.GetCurrent(0).Animation.Name);
	}

	[Fact]
	public void ALaterRunOnASavedGameGoesStraightToMainSceneWithThatSave()
	{
		ServerStandIn.Start();
		SavedGame(GamePersistController.REALSaveGameVersion);
		// Within 0.1 s a saved game skips the intro, and the bar is already past 15%.
		LoadingSceneController loading = Open(0.1f);
		Assert.False(loading.introCanvas.activeSelf);
		Assert.True(loading.loadingCanvas.activeSelf);
		Assert.InRange(loading.progressBar.percentage, 0.15f, 1f);
		Run(3);
		Assert.Equal("MainScene", Scene);
		Assert.Equal("Tom", PlayerController.I.Nick);
		Assert.Equal(1234, PlayerController.I.Coins);
	}

	[Fact]
	public void OfflineAFirstLoadOrAnotherSaveVersionAsksForAConnectionWithRetryElseTheLocalSaveIsPlayed()
	{
		Environment.SetEnvironmentVariable("MIMITOS_OFFLINE", "1");
		LoadingSceneController loading = Open(0.1f);
		Name(loading, "Rex");
		Run(3);
		// Pressing the first button retries by reloading LoadingScene, so the controller is a new
		// instance and no modal remains.
		Modal("No connection").button1.onClick.Invoke();
		Run(0.1f);
		Assert.NotSame(loading, Live<LoadingSceneController>());
		Assert.Null(Live<ModalPanel>());

		// Offline, a version-0 save still asks for a connection. Only a save of the current
		// version is played locally.
		SavedGame(0);
		Open(3);
		Modal("No connection");
		SavedGame(GamePersistController.REALSaveGameVersion);
		Open(3);
		Assert.Equal("MainScene", Scene);
		Assert.Equal("Tom", PlayerController.I.Nick);
	}

	[Fact]
	public void OfflineALaterRunOpensWithTheCatalogueOfTheLastLogInAndThePetIsFed()
	{
		ServerStandIn.Start();
		SavedGame(p => {
			p.status.Hunger = 5000;
			p.status.currentRoom = ROOM.KITCHEN;
			p.boughtFood.Add(new BoughtFoodObject { id = 2, currentQuantity = 2 });
		});
		Open(3);
		Assert.Equal("MainScene", Scene);

		NewWorld();
		Environment.SetEnvironmentVariable("MIMITOS_OFFLINE", "1");
		Open(3);
		Assert.Equal("MainScene", Scene);
		// The food catalogue from the earlier online run is still there with no server.
		Assert.Equal(6, ProductController.I.productsFood.Count);
		MainSceneTests.Feed();
		// Feeding uses one of the two seeded items of food 2.
		Assert.Equal(1, PlayerController.I.boughtFood[0].currentQuantity);
		Assert.Equal(0.6f, Live<StatusBarsController>().hungerGreenBar.fillAmount, 2);
	}

	[Fact]
	public void AnInvalidNickFlashesTheErrorAndChangesNothingAnEmptyOneIsShibo()
	{
		LoadingSceneController loading = Open(0.1f);
		// Each nick breaks a rule: too short, a symbol, a symbol, and 16 characters.
		foreach (string nick in new[] { "ab", "x;y", "Rexy@home", "a234567890123456" }) {
			Name(loading, nick);
			Run(1);
			// The error is fully shown after 1 s and has faded by 4 s, and the button stays
			// usable.
			Assert.Equal(1f, loading.errorLabel.color.a);
			Assert.Equal("Use 3 to 15 letters, without symbols.", loading.errorLabel.text);
			Assert.True(loading.setNickButton.interactable);
			Run(3);
			Assert.Equal(0f, loading.errorLabel.color.a);
		}
		Assert.False(GC.I().introViewed);
		Assert.Equal("Mimitos", PlayerController.I.Nick);

		// An empty nick is not an error: it becomes Shibo and loading starts.
		Name(loading, "");
		Run(2.5f);
		Assert.Equal("Shibo", PlayerController.I.Nick);
		Assert.True(loading.loadingCanvas.activeSelf);
	}

	[Fact]
	public void ThePlayersOwnSaveOnTheServerIsLoadedWhenAskedFor()
	{
		ServerStandIn.Start();
		Name(Open(0.1f), "Rex");
		Run(10);
		PlayerController.I.Nick = "Other";
		// forceLoadGame makes loading fetch the server save, replacing the local change to Other.
		SceneLoader.I.Load("LoadingScene", "forceLoadGame", "true");
		Run(3);
		Assert.Equal("MainScene", Scene);
		Assert.Equal("Rex", PlayerController.I.Nick);
	}

	[Fact]
	public void TheOlderIntroSceneNamesThePetAndGoesToLoadingSceneOnceViewedStraightAway()
	{
		SceneManager.LoadScene("IntroScene");
		Run(7.5f);
		IntroAnimationController intro = Live<IntroAnimationController>();
		Assert.Equal("popup_idle", intro.popupAnimation.AnimationState.GetCurrent(0).Animation.Name);
		intro.textInput.text = "x;y";
		intro.SetNickButtonPressed();
		Run(3);
		Assert.Equal("IntroScene", Scene);
		intro.textInput.text = "Rex";
		intro.SetNickButtonPressed();
		// Steps at most 90 frames of 1/30 s, which is 3 s, and stops as soon as the scene changes.
		for (int frame = 0; frame < 90 && Scene == "IntroScene"; frame++) Engine.Step(1 / 30f);
		Assert.Equal("LoadingScene", Scene);
		Assert.Equal("Rex", PlayerController.I.Nick);
		Assert.True(GC.I().introViewed);

		SavedGame(GamePersistController.REALSaveGameVersion);
		// Once the intro has been viewed and a save of the current version exists, IntroScene
		// switches to LoadingScene at once, with no Run.
		SceneManager.LoadScene("IntroScene");
		Assert.Equal("LoadingScene", Scene);
		Assert.True(Live<LoadingSceneController>() != null);
	}
}
