/*
 * Declares public AudioClip slots grouped as music, pet, UI and minigame sounds, reached elsewhere
 * through the singleton AudioController.I. Initialize fills each empty slot from a Resources clip
 * under Sounds whose name is exactly the field's name, so renaming a field changes the asset it
 * looks for.
 */
using System.Reflection;
using UnityEngine;

// Holds the game's sounds; Initialize loads from Resources the clips that no inspector gave.
public class AudioController : Singleton<AudioController> {
	[Header("Music")]
	public AudioClip introMusicBackground, introMusicBackgroundAdopt, minigamesMusicBackground;

	[Header("Pet")]
	public AudioClip sfxPetDislike, sfxPetDrink, sfxPetEat, sfxPetNoEat, sfxPetPurr, sfxPetSleep, sfxPetStartEat, sfxPetTakePotion;

	[Header("UI")]
	public AudioClip sfxUIButtonBackClick, sfxUIButtonClick, sfxUIButtonClickFail, sfxUIBuyItem, sfxUICollectGarbage, sfxUICollectPaper,
		sfxUIEarnPrize, sfxUILevelLock, sfxUILevelUp, sfxUIPageSwitch, sfxUIPopupCashPrizeShow, sfxUIPopupPrizeShow, sfxUIProductDropToCart,
		sfxUIRewardCoinTick, sfxUIRewardDiamondTick, sfxUISpinRouletteClick, sfxUISpinRouletteTicks, sfxUIStartMinigame, sfxUIStickersPackOpen,
		sfxUISwitchOff, sfxUISwitchOn;

	[Header("Minigames")]
	public AudioClip sfxMinigameCountDown, sfxMinigameGameOver, sfxMinigameStarCollect,
		sfxMinigameBasketBorder, sfxMinigameBasketGetBasket, sfxMinigameBasketHoop, sfxMinigameBasketReleaseRope,
		sfxMinigameBubbleHit, sfxMinigameBubblePop, sfxMinigameFindMoveCups,
		sfxMinigameCarCrash, sfxMinigameCarEngine, sfxMinigameCarEngineStart, sfxMinigameCarSkid,
		sfxMinigameTrafficCarHorn1, sfxMinigameTrafficCarHorn2, sfxMinigameTrafficMoveCat, sfxMinigameTrafficRunOver,
		sfxMinigameTrafficTrainHorn, sfxMinigameTrafficTruckHorn, sfxMinigameTrafficWaterSplash,
		sfxMinigameTrainTrainBrake, sfxMinigameTrainTrainGas, sfxMinigameTrainTrainHorn;

	public void Initialize() {
		// GetFields without binding flags returns only public fields, so a private AudioClip field
		// would never be filled here.
		foreach (FieldInfo field in GetType().GetFields()) {
			// The type test runs first, so the cast only applies to AudioClip fields, and a slot
			// set in the inspector is left as it is.
			if (field.FieldType == typeof(AudioClip) && (AudioClip)field.GetValue(this) == null) {
				// For example sfxUIBuyItem is loaded from Sounds/sfxUIBuyItem; if no clip exists
				// at that path, Resources.Load returns null and the slot stays empty.
				field.SetValue(this, Resources.Load<AudioClip>("Sounds/" + field.Name));
			}
		}
	}
}
