using System;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start: LoadingScene (and the older IntroScene) from a first run or a saved game to MainScene.
public class StartTests : GameTest
{
	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	static LoadingSceneController Open(float seconds)
	{
		SceneManager.LoadScene("LoadingScene");
		Run(seconds);
		return Live<LoadingSceneController>();
	}

	static void Name(LoadingSceneController loading, string nick)
	{
		loading.textInput.text = nick;
		loading.SetNickButtonPressed();
	}

	// A game saved after a login, with the intro viewed and the tutorial over, then the app started again.
	static void SavedGame(string nick, int coins, int saveVersion)
	{
		GC.I().Load();
		PlayerController.I.id = 7;
		PlayerController.I.Nick = nick;
		PlayerController.I.Coins = coins;
		GC.I().introViewed = true;
		GC.I().currentTutorialStep = GameController.TUTORIAL_STEP.NONE;
		GC.I().Save();
		PlayerPrefs.SetInt("REALSaveGameVersion", saveVersion);
		PlayerPrefs.Save();
		Engine.Reset();
		ResetSingletons();
		SceneTable.Register();
	}

	static ModalPanel Modal(string title)
	{
		ModalPanel modal = Live<ModalPanel>();
		Assert.Equal(title, modal.title.text);
		Assert.Equal("ModalCanvas", modal.transform.parent.name);
		return modal;
	}

	[Fact]
	public void AFirstRunPlaysTheIntroAndTheNamedPetEntersMainSceneWithItsSaveOnTheServer()
	{
		ServerStandIn.Start();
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
		Run(0.5f);
		Assert.Equal("Rex", JSON.Parse(saved)["nick"].Value);
		Assert.Equal(PlayerController.I.boughtClothes.Count, JSON.Parse(saved)["boughtClothes"].Count);
	}

	[Fact]
	public void ALaterRunOnASavedGameGoesStraightToMainSceneWithThatSave()
	{
		ServerStandIn.Start();
		SavedGame("Tom", 1234, GamePersistController.REALSaveGameVersion);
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
		Modal("No connection").button1.onClick.Invoke();
		Run(0.1f);
		Assert.NotSame(loading, Live<LoadingSceneController>());
		Assert.Null(Live<ModalPanel>());

		SavedGame("Tom", 1234, 0);
		Open(3);
		Modal("No connection");
		SavedGame("Tom", 1234, GamePersistController.REALSaveGameVersion);
		Open(3);
		Assert.Equal("MainScene", Scene);
		Assert.Equal("Tom", PlayerController.I.Nick);
	}

	[Fact]
	public void AnInvalidNickFlashesTheErrorAndChangesNothingAnEmptyOneIsShibo()
	{
		LoadingSceneController loading = Open(0.1f);
		foreach (string nick in new[] { "ab", "x;y", "Rexy@home", "a234567890123456" }) {
			Name(loading, nick);
			Run(1);
			Assert.Equal(1f, loading.errorLabel.color.a);
			Assert.True(loading.setNickButton.interactable);
			Run(3);
			Assert.Equal(0f, loading.errorLabel.color.a);
		}
		Assert.False(GC.I().introViewed);
		Assert.Equal("Mimitos", PlayerController.I.Nick);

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
		for (int frame = 0; frame < 90 && Scene == "IntroScene"; frame++) Engine.Step(1 / 30f);
		Assert.Equal("LoadingScene", Scene);
		Assert.Equal("Rex", PlayerController.I.Nick);
		Assert.True(GC.I().introViewed);

		SavedGame("Tom", 1234, GamePersistController.REALSaveGameVersion);
		SceneManager.LoadScene("IntroScene");
		Assert.Equal("LoadingScene", Scene);
		Assert.True(Live<LoadingSceneController>() != null);
	}
}
