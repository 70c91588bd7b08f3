/*
 * Fills the level-up panel for a newly reached level. It spins two star shine images, shows the
 * level number, picks a sticker pack sprite from the pack id for that level, and grants that pack
 * through BuyStickersPack. It then shows a badge with a count for minigames, furniture, food and
 * each clothing type that unlock at exactly that level, hiding the badges whose count is zero.
 * OnEnable brings the panel to the front, makes it the current layer, plays the level-up sound and
 * starts the character's jump animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MiniJSON;
using Spine.Unity;
using EazyTools.SoundManager;

public class UIPanelLevelUp : GenericPanelController 
{
	public CharacterController character;
	public Image starShine;
	public Image starShine2;
    public Image stickersPackImage;

	public GameObject minigamesNewsContainer;
	public Text minigamesBadgeCount;

	public GameObject furnitureNewsContainer;
	public Text furnitureBadgeCount;

	public GameObject foodNewsContainer;
	public Text foodBadgeCount;

	public GameObject hatsNewsContainer;
	public Text hatsBadgeCount;

	public GameObject skinsNewsContainer;
	public Text skinsBadgeCount;

	public GameObject facialNewsContainer;
	public Text facialBadgeCount;

	public GameObject jacketsNewsContainer;
	public Text jacketsBadgeCount;

	public GameObject glassesNewsContainer;
	public Text glassesBadgeCount;


	public Text levelLabel;

	private int newLevel;

	public int[] stickersPacksIds = new int[60];

	/// <summary>
	/// newLevel indexes stickersPacksIds as newLevel-1, so it must be from 1 to the array's length.
	/// </summary>
	public void Configure(int newLevel, int[] stickersPacksIds){
		this.newLevel = newLevel;
		// RotateMode.FastBeyond360 with Incremental loops keeps both images turning a full circle
		// every 30 s, in opposite directions.
		starShine.transform.DORotate (new Vector3 (0, 0, 360), 30f, RotateMode.FastBeyond360).SetLoops (-1, LoopType.Incremental);

		starShine2.transform.DORotate (new Vector3 (0, 0, -360), 30f, RotateMode.FastBeyond360).SetLoops (-1, LoopType.Incremental);

		levelLabel.text = this.newLevel.ToString ();

		this.stickersPacksIds = stickersPacksIds;
		// For example, newLevel 10 reads index 9.
		int stickerPackId = this.stickersPacksIds[newLevel-1];

		if (stickerPackId == 1) {
			stickersPackImage.sprite = Resources.Load<Sprite> ("Sprites/Album/stickersPackCommon");
		} else if(stickerPackId == 2){
			stickersPackImage.sprite = Resources.Load<Sprite> ("Sprites/Album/stickersPackSpecial");
		} else if(stickerPackId == 3){
			stickersPackImage.sprite = Resources.Load<Sprite> ("Sprites/Album/stickersPackUnique");
		} else {
			// Any id other than 1, 2 or 3, such as 0, hides the pack image.
			stickersPackImage.gameObject.SetActive (false);
		}

		// Find returns null when no pack in productsStickersPacks has this id, and that value is
		// passed on as it is.
		Singleton<CashTransactionsController>.I.BuyStickersPack (Singleton<ProductController>.I.productsStickersPacks.Find (x => x.id == stickerPackId), true, true);

		// Only items whose levelRequired equals newLevel exactly are counted, so items from
		// earlier levels never appear in the badges.
		if(Singleton<MinigameDataController>.I.minigames.FindAll(x => x.levelRequired == this.newLevel).Count > 0){
			minigamesNewsContainer.SetActive (true);
			minigamesBadgeCount.text = "x" + Singleton<MinigameDataController>.I.minigames.FindAll(x => x.levelRequired == this.newLevel).Count;
		} else {
			minigamesNewsContainer.SetActive (false);
		}

		int furnitureCount = Singleton<ProductController>.I.productsDecoration.FindAll (x => x.levelRequired == this.newLevel).Count;
		if(furnitureCount > 0){
			furnitureNewsContainer.SetActive (true);
			furnitureBadgeCount.text = "x" + furnitureCount;
		} else {
			furnitureNewsContainer.SetActive (false);
		}

		int foodCount = Singleton<ProductController>.I.productsFood.FindAll (x => x.levelRequired == this.newLevel).Count;
		if(foodCount > 0){
			foodNewsContainer.SetActive (true);
			foodBadgeCount.text = "x" + foodCount;
		} else {
			foodNewsContainer.SetActive (false);
		}

		int hatsCount = Singleton<ProductController>.I.productsClothes.FindAll (x => x.type == "hats" && x.levelRequired == this.newLevel).Count;
		if(hatsCount > 0){
			hatsNewsContainer.SetActive (true);
			hatsBadgeCount.text = "x" + hatsCount;
		} else {
			hatsNewsContainer.SetActive (false);
		}

		int skinsCount = Singleton<ProductController>.I.productsClothes.FindAll (x => x.type == "skins" && x.levelRequired == this.newLevel).Count;
		if(skinsCount > 0){
			skinsNewsContainer.SetActive (true);
			skinsBadgeCount.text = "x" + skinsCount;
		} else {
			skinsNewsContainer.SetActive (false);
		}

		// Clothes are split by their type string, and type "others" feeds the facial badge.
		int facialCount = Singleton<ProductController>.I.productsClothes.FindAll (x => x.type == "others" && x.levelRequired == this.newLevel).Count;
		if(facialCount > 0){
			facialNewsContainer.SetActive (true);
			facialBadgeCount.text = "x" + facialCount;
		} else {
			facialNewsContainer.SetActive (false);
		}

		int jacketsCount = Singleton<ProductController>.I.productsClothes.FindAll (x => x.type == "jackets" && x.levelRequired == this.newLevel).Count;
		if(jacketsCount > 0){
			jacketsNewsContainer.SetActive (true);
			jacketsBadgeCount.text = "x" + jacketsCount;
		} else {
			jacketsNewsContainer.SetActive (false);
		}

		int glassesCount = Singleton<ProductController>.I.productsClothes.FindAll (x => x.type == "glasses" && x.levelRequired == this.newLevel).Count;
		if(glassesCount > 0){
			glassesNewsContainer.SetActive (true);
			glassesBadgeCount.text = "x" + glassesCount;
		} else {
			glassesNewsContainer.SetActive (false);
		}

	}

	public override void OnEnable(){
		this.gameObject.GetComponent<CanvasGroup> ().alpha = 1;
		gameObject.transform.SetAsLastSibling ();
		// The panel becomes the topmost sibling and the current layer before anything is played.
		GenericPanelController.currentLayer = this;

		Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUILevelUp);

		// Passing true lets the 0.2 s delay ignore Time.timeScale.
		DG.Tweening.DOVirtual.DelayedCall(0.2f,
			() =>
			{
				character.characterAnimationController.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation (0, "jump2", false);
				// Queued with a delay of 0, idle_happy starts looping as soon as the one-shot
				// jump2 ends.
				character.characterAnimationController.GetComponent<SkeletonAnimation>().AnimationState.AddAnimation (0, "idle_happy", true, 0f);
			}, 
			true
		);
	}
}
