/*
 * Drives the food, potions, clothes and cash shops through their scenes. Open reaches each shop
 * from MainScene, and purchases go through the shop controllers. The asserts check coins and
 * diamonds, the cart, the pet's skeleton and the save read back by Saved. Short runs after each
 * step let scene loads and animations finish.
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

// The food, clothes and cash shops.
public class ShopsTests : GameTest
{
	// From MainScene, through its shop menu where it has the button.
	internal static T Open<T>(string scene) where T : UnityEngine.Object
	{
		SceneLoader.I.Load("MainScene");
		Run(0.5f);
		// The three item shops are entered through their buttons in MainScene; any other scene is
		// loaded directly.
		if (scene == "FoodShopScene") Live<ButtonShopController>().PressFoodShopButton();
		else if (scene == "ClothesShopScene") Live<ButtonShopController>().PressClothesShopButton();
		else if (scene == "PotionsShopScene") Live<ButtonShopController>().PressPotionsShopButton();
		else SceneLoader.I.Load(scene, null, true);
		Run(0.5f);
		return Live<T>();
	}

	/// <summary>
	/// Sums every entry with the id, so entries split across several records still give one total.
	/// </summary>
	static int Food(int id) => PlayerController.I.boughtFood.Where(x => x.id == id).Sum(x => x.currentQuantity);

	/// <summary>
	/// Counts the children of the cart container, one per food dropped in it.
	/// </summary>
	static int InCart() => GameObject.Find("ShoppingCartContainer").transform.Cast<Transform>().Count();

	[Fact]
	public void FoodIsBoughtWithCoinsDroppedInTheCartAndSaved()
	{
		Login();
		FoodShopSceneController shop = Open<FoodShopSceneController>("FoodShopScene");
		FoodElementController apple = shop.food[0];
		Assert.Equal("20", apple.price.text);
		shop.BuyFood(apple);
		Run(1f);
		Assert.Equal(980, PlayerController.I.Coins);
		Assert.Equal(1, Food(1));
		Assert.Equal(1, InCart());
		// The purchase is already in the save, with 980 coins and one apple.
		Assert.Equal(980, Saved().coins);
		Assert.Equal(1, Saved().boughtFood.Find(x => x.id == 1).currentQuantity);
	}

	[Fact]
	public void FoodThePlayerCannotPayOrIsLockedIsBoughtThroughItsDiamondsPopup()
	{
		Login();
		PlayerController.I.Coins = 5;
		FoodShopSceneController shop = Open<FoodShopSceneController>("FoodShopScene");
		shop.BuyFood(shop.food[0]);
		// With 5 coins, the apple at 20 goes nowhere until it is paid for with a diamond through
		// the popup.
		Assert.Equal(0, InCart());
		Live<PopupInsuficientsCoinsController>().ForceBuy();
		Run(1f);
		// One diamond is spent, taking 10 to 9, and the apple then lands in the cart.
		Assert.Equal(new[] { 5, 9, 1, 1 }, new[] { PlayerController.I.Coins, PlayerController.I.Diamonds, Food(1), InCart() });

		shop.NextSection();
		FoodElementController fish = shop.food.First(f => f.foodObject.id == 3);
		// Food 3 carries the locked band. Paying through its locked popup costs two diamonds,
		// taking 9 to 7.
		Assert.True(fish.foodShelf.band.activeSelf);
		shop.BuyFood(fish);
		Live<PopupProductLockedController>().ForceBuy();
		Run(1f);
		Assert.Equal(new[] { 7, 1, 2 }, new[] { PlayerController.I.Diamonds, Food(3), InCart() });
	}

	[Fact]
	public void ShelfSectionsWrapAroundBothWays()
	{
		Login();
		FoodShopSceneController shop = Open<FoodShopSceneController>("FoodShopScene");
		// Going back from the first section wraps to the last, which shows foods 5 and 6; going
		// forward from there returns to 1 and 2.
		shop.PreviousSection();
		Assert.Equal(new[] { 5, 6 }, shop.food.Where(f => f.gameObject.activeSelf).Select(f => f.foodObject.id));
		shop.NextSection();
		Assert.Equal(new[] { 1, 2 }, shop.food.Where(f => f.gameObject.activeSelf).Select(f => f.foodObject.id));
		Assert.Equal("LV 1", shop.food[0].foodShelf.level.text);
	}

	[Fact]
	public void PotionsAreBoughtWithDiamondsAndWaitOnTheKitchenTableAfterTheFood()
	{
		Login();
		PlayerController.I.boughtFood.Add(new BoughtFoodObject { id = 1, currentQuantity = 1 });
		PlayerController.I.status.currentRoom = ROOM.KITCHEN;
		PotionsShopSceneController shop = Open<PotionsShopSceneController>("PotionsShopScene");
		PotionElementController injection = shop.potions[2];
		// The injection at index 2 costs 5 diamonds, and none are owned yet.
		Assert.Equal(new[] { "Injection", "5", "x0" }, new[] { injection.nameLabel.text, injection.price.text, injection.quantity.text });
		shop.BuyPotion(injection);
		shop.BuyPotion(shop.potions[4]);
		// The second purchase is refused: 5 diamonds are left, both live and saved, and only the
		// injection is owned.
		Assert.Equal(new[] { 5, 5, 1 }, new[] { PlayerController.I.Diamonds, Saved().diamonds, PlayerController.I.boughtPotions.Single().currentQuantity });
		Assert.Equal("x1", injection.quantity.text);

		shop.GoBack();
		Run(1f);
		// Back in the kitchen, the food and the potion each get a plate. Sorted by name, the
		// potion's plate is second and uses the injection icon.
		ConsumablePlateElement[] plates = UnityEngine.Object.FindObjectsOfType<ConsumablePlateElement>().OrderBy(p => p.name).ToArray();
		Assert.Equal(2, plates.Length);
		Assert.Equal(3, Assert.IsType<BoughtPotionObject>(plates[1].consumableObject).id);
		Assert.Equal("potionInjection", plates[1].consumableIcon.sprite.name);
	}

	[Fact]
	public void ClothesAreBoughtEquippedThenUnequippedBackToTheSlotDefault()
	{
		Login();
		Open<ClothesShopSceneController>("ClothesShopScene").slotControllers.Find(s => s.type == "hats").SelectForEdit();
		ClothesShopSelectorController selector = Live<ClothesShopSelectorController>();
		Spine.Skeleton pet = Live<CharacterController>().GetComponent<SkeletonAnimation>().skeleton;
		int coins = PlayerController.I.Coins;
		// Buying the selected hat spends coins, equips cap 4 and attaches its art to the pet's hat
		// slot.
		selector.BuyProduct();
		BoughtClothesObject cap = PlayerController.I.boughtClothes.Find(x => x.id == 4);
		Assert.True(cap.equipped);
		Assert.True(PlayerController.I.Coins < coins);
		Assert.Equal("assets/hat_cap", pet.FindSlot("hat").Attachment.Name);
		Assert.True(selector.buttonUnequip.gameObject.activeSelf);

		// Unequipping puts back clothes 3, the slot default, which hides the hat.
		selector.Unequip();
		Assert.False(cap.equipped);
		Assert.True(PlayerController.I.boughtClothes.Find(x => x.id == 3).equipped);
		Assert.Equal("assets/hide", pet.FindSlot("hat").Attachment.Name);
		selector.Equip();
		Assert.True(cap.equipped);
		// Re-equipping is saved right away.
		Assert.True(Saved().boughtClothes.Find(x => x.id == 4).equipped);
	}

	[Fact]
	public void ClothesAnAlbumSheetRewardsCannotBeBoughtAndLeadToThatSheet()
	{
		Login();
		Open<ClothesShopSceneController>("ClothesShopScene").slotControllers.Find(s => s.type == "hats").SelectForEdit();
		ClothesShopSelectorController selector = Live<ClothesShopSelectorController>();
		// The next hat is an album sheet reward, so it has no buy button. Sheet 1 in the label is
		// passed on as param 0.
		selector.NextElement();
		Assert.False(selector.buttonBuy.gameObject.activeSelf);
		Assert.Equal("Complete album sheet 1 to get it", selector.albumLabel.text);
		selector.GoToAlbum();
		Assert.Equal("0", SceneLoader.I.GetParam("sheet"));
		Assert.NotNull(Live<AlbumSceneController>());
	}

	[Fact]
	public void CoinsAreBoughtWithDiamonds()
	{
		Login();
		CoinsProductButtonController pack = Open<CashShopSceneController>("CashShopScene").coinsProductButtonControllers[0];
		Assert.Equal("1000", pack.rewardLabel.text);
		// The first pack turns all 10 diamonds into 1000 coins. The second finds no diamonds left
		// and shows the error without changing the coins.
		pack.BuyCoins();
		Run(3f);
		Assert.Equal(new[] { 2000, 0 }, new[] { PlayerController.I.Coins, PlayerController.I.Diamonds });
		pack.BuyCoins();
		Assert.Equal(GameObjectTranslator.i18n("Popup.BuyCoinsError.Title"), Live<ModalPanel>().title.text);
		Assert.Equal(2000, PlayerController.I.Coins);
	}

	[Fact]
	public void DiamondsPackIsRefusedByBillingWithNothingGranted()
	{
		Login();
		// Nothing is marked as purchased, so billing refuses the pack, and no diamonds or records
		// are added.
		Open<CashShopSceneController>("CashShopScene").diamondsProductButtonControllers[0].BuyDiamonds();
		Assert.Equal(GameObjectTranslator.i18n("Popup.IAPError.Title"), Live<ModalPanel>().title.text);
		Assert.Equal(10, PlayerController.I.Diamonds);
		Assert.Empty(PlayerController.I.boughtDiamonds);
	}

	[Fact]
	public void CashShopOfflineTellsInternetIsRequiredOnceAndGoesBack()
	{
		Login();
		SceneLoader.I.Load("CashShopScene");
		Run(0.1f);
		// Going offline after the scene has opened brings up exactly one internet-required modal,
		// whose button returns to MainScene.
		Environment.SetEnvironmentVariable("MIMITOS_OFFLINE", "1");
		Run(2f);
		ModalPanel modal = Assert.Single(UnityEngine.Object.FindObjectsOfType<ModalPanel>());
		Assert.Equal(GameObjectTranslator.i18n("Popup.InternetRequired.Title"), modal.title.text);
		modal.button1.onClick.Invoke();
		Run(1f);
		Assert.NotNull(Live<MainSceneController>());
	}
}
