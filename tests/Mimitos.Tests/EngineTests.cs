using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The frame loop as the game's behaviours rely on it.
public class EngineTests : GameTest
{
	[Fact]
	public void NotificationHidesItselfAfterItsTimeThenIsDestroyed()
	{
		NotificationLayerController n = NotificationLayerController.CreateI("icon", "Title", "Text", null, 2);
		Assert.Equal("Title", n.notificationTitle.text);
		Run(1.9f);
		Assert.True(n);
		Assert.Equal(1f, n.GetComponent<CanvasGroup>().alpha, 2);
		Run(0.2f + 0.6f + 0.1f);
		Assert.False(n);
	}

	// The intro's four Spine animations end on intro4's Complete, whose DOTween sequence shows the adopt popup
	// after its 0.5 s interval (fading in 0.4 s), then after 1.4 s more starts the pet's popup animation.
	[Fact]
	public void TheIntrosCompleteEventStartsTheAdoptSequenceAtItsTimes()
	{
		SceneManager.LoadScene("LoadingScene");
		LoadingSceneController loading = Live<LoadingSceneController>();
		Run(3.9f);
		Assert.Equal("intro4", loading.popupIntro.AnimationState.GetCurrent(0).Animation.Name);
		Run(0.5f);
		Assert.False(loading.popupAdopt.activeSelf);
		Run(0.25f);
		Assert.True(loading.popupAdopt.activeSelf);
		Assert.InRange(loading.popupAdopt.GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
		Run(1.1f);
		Assert.Equal(1f, loading.popupAdopt.GetComponent<CanvasGroup>().alpha);
		Assert.False(loading.popupAnimation.gameObject.activeSelf);
		Run(0.2f);
		Assert.Equal("popup", loading.popupAnimation.AnimationState.GetCurrent(0).Animation.Name);
		Run(1f);
		Assert.Equal("popup_idle", loading.popupAnimation.AnimationState.GetCurrent(0).Animation.Name);
	}
}
