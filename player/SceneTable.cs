// The scene table: what the unwritten Unity scenes hold. Scene name -> the behaviours on its root
// objects, with what the inspector would hold where a job needs it. The tests use this table too.
using UnityEngine;

public static class SceneTable
{
	public static void Register()
	{
		// Program.Main calls Register before its first LoadScene, so every entry here must be in
		// place before any scene is loaded; each entry is a delegate that builds one scene's
		// objects when that scene name is loaded.
		Engine.scenes["LoadingScene"] = () => {
			Engine.Spawn<Canvas>("ModalCanvas");
			Engine.Spawn<Canvas>("ForcedModalCanvas");
			Engine.Spawn<RemoteLogger>("RemoteLogger");
			// The setup fills the controller's canvases and popups: both canvases start hidden,
			// and the intro and adopt popups are moved under the intro canvas, keeping their local
			// positions because the second SetParent argument is false.
			Engine.Spawn<LoadingSceneController>("LoadingSceneController", c => {
				c.introCanvas.SetActive(false);
				c.loadingCanvas.SetActive(false);
				c.popupIntro.transform.SetParent(c.introCanvas.transform, false);
				c.popupAdopt.transform.SetParent(c.introCanvas.transform, false);
				AdoptPopup(c.popupAdopt, c.popupAnimation, c.errorLabel, c.blackFront);
				// The text is set before the GameObjectTranslator is added, so the translator
				// finds this text already on the label.
				c.errorLabel.text = "Popup.NickInvalid.Text";
				c.errorLabel.gameObject.AddComponent<GameObjectTranslator>();
			});
		};
		Engine.scenes["IntroScene"] = () => {
			// The intro controller is added to the same object as the SkeletonAnimation, so both
			// share one GameObject.
			Engine.Spawn<Spine.Unity.SkeletonAnimation>("IntroAnimation", s => {
				IntroAnimationController c = s.gameObject.AddComponent<IntroAnimationController>();
				AdoptPopup(c.popupAdopt, c.popupAnimation, c.errorLabel, c.blackFront);
			});
		};
		Engine.scenes["MainScene"] = () => {
			PixelCamera(new Vector2(540, 960));
			Transform canvas = Engine.Spawn<Canvas>("MainCanvas").transform;
			Engine.Spawn<Canvas>("ForcedModalCanvas");
			Engine.Spawn<Canvas>("ModalCanvas");

			// The four rooms (order = NextRoom order), each with the children DirtController looks up by name.
			var rooms = new System.Collections.Generic.List<RoomController>();
			// Each string is split on spaces into one decoration slot per word; for example, the
			// kitchen gets five slots: Floor, Refrigerator, Table, Wall and Window.
			var decorationTypes = new System.Collections.Generic.Dictionary<ROOM, string> { { ROOM.BEDROOM, "Bed Deco Floor Lamp Nightstand Quilt Wall Window" },
				{ ROOM.BATHROOM, "Bath Carpet Floor WC Wall Window" }, { ROOM.DINNINGROOM, "Carpet Deco Floor Sofa Table Tv Wall Window" }, { ROOM.KITCHEN, "Floor Refrigerator Table Wall Window" } };
			foreach (var r in new[] { (ROOM.BEDROOM, "BedroomContainer"), (ROOM.BATHROOM, "BathroomContainer"),
					(ROOM.DINNINGROOM, "DinningroomContainer"), (ROOM.KITCHEN, "KitchenContainer") }) {
				rooms.Add(Engine.Spawn<RoomController>(r.Item2, room => {
					room.room = r.Item1;
					// Both children get the same 900×400 rect centred at (540, 500), so they cover
					// the same area of every room.
					foreach (string child in new[] { "DirtElementsZone", "ZSeparator" }) {
						var rt = (RectTransform)new GameObject(child).transform;
						rt.SetParent(room.transform, false);
						rt.position = new Vector3(540, 500);
						rt.sizeDelta = new Vector2(900, 400);
					}
					room.lightsOff = Engine.Spawn<UnityEngine.UI.Image>("LightsOff", null, room.transform).gameObject;
					// The bathroom's showerhead, up and to the right of the pet, with the collider a finger presses to drag it.
					if (r.Item1 == ROOM.BATHROOM)
						Engine.Spawn<ShowerheadController>("Showerhead", s => { s.transform.position = new Vector3(900, 1500); s.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(160, 160); }, room.transform);
					// The decoration slots, an Image named by each decoration type of the room.
					foreach (string type in decorationTypes[r.Item1].Split(' ')) room.decorationSlots.Add(Engine.Spawn<UnityEngine.UI.Image>(type, null, room.transform));
					// The shop button's badge as this room shows it: what is new in the shops the button opens here.
					Badge(room.transform, (NotificationBadgeController.VALUE_TYPE)System.Enum.Parse(typeof(NotificationBadgeController.VALUE_TYPE), "NEWS_FOR_" + r.Item1));
					// Returning from the lambda ends the setup for the three rooms before the
					// kitchen; only the kitchen goes on to get a table and plates.
					if (r.Item1 != ROOM.KITCHEN) return;
					// The kitchen table: 6 plates (food first, then potions), each with a "ConsumableIcon" collider.
					Engine.Spawn<BoxCollider2D>("Table", t => { t.size = new Vector2(1080, 150); t.transform.position = new Vector3(540, 200); }, room.transform);
					Engine.Spawn<ConsumablesTableController>("ConsumablesTable", table => {
						for (int i = 0; i < 6; i++) {
							// The six plates sit 150 apart at x = 165, 315, 465, 615, 765 and 915,
							// centred on 540. x is copied out of i so that each plate's setup
							// reads its own value.
							int x = 165 + 150 * i;
							table.plates.Add(Engine.Spawn<ConsumablePlateElement>("Plate" + i, p => {
								p.transform.position = new Vector3(x, 350);
								// The icon gets its own Canvas and a 120×120 BoxCollider2D, so a
								// touch or a "hit" line can reach it by its collider.
								p.consumableIcon = Engine.Spawn<UnityEngine.UI.Image>("ConsumableIcon", icon => {
									icon.gameObject.AddComponent<Canvas>();
									icon.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(120, 120);
								}, p.transform);
								p.ghostConsumable = Engine.Spawn<UnityEngine.UI.Image>("GhostConsumable", g => g.gameObject.AddComponent<Canvas>(), p.transform);
								p.quantityLabel = Engine.Spawn<UnityEngine.UI.Text>("QuantityLabel", null, p.transform);
							}, table.transform));
						}
					}, room.transform);
				}, canvas));
			}

			// The pet, with the touch zones CharacterController raycasts by name.
			CharacterController character = Pet(canvas, false, true, cc => {
				cc.transform.position = new Vector3(540, 900);
				foreach (var z in new[] { ("FullBodyZone", 0f, 0f, 400f, 500f), ("FaceZone", 0f, 140f, 300f, 180f),
						("MouthZone", 0f, 100f, 120f, 80f), ("BodyZone", 0f, -110f, 300f, 250f), ("TailZone", 260f, -180f, 120f, 120f) })
					Engine.Spawn<BoxCollider2D>(z.Item1, c => { c.offset = new Vector2(z.Item2, z.Item3); c.size = new Vector2(z.Item4, z.Item5); }, cc.transform);
			});

			// These bars and the cash bar sit on the main canvas and are not wired to any other
			// object here.
			Engine.Spawn<StatusBarsController>("StatusBars", null, canvas);
			Engine.Spawn<ExpBarController>("ExpBar", null, canvas);
			CashBar(canvas);
			// Each of the six shop buttons gets its own badge kind, so Program.Show lists six or
			// more NotificationBadgeController values, each tagged with its parent and name.
			Engine.Spawn<ButtonShopController>("ButtonShop", b => {
				Badge(b.buttonKitchen.transform, NotificationBadgeController.VALUE_TYPE.NEW_DECORATION_KITCHEN);
				Badge(b.buttonBedroom.transform, NotificationBadgeController.VALUE_TYPE.NEW_DECORATION_BEDROOM);
				Badge(b.buttonDinningroom.transform, NotificationBadgeController.VALUE_TYPE.NEW_DECORATION_DINNINGROOM);
				Badge(b.buttonBathroom.transform, NotificationBadgeController.VALUE_TYPE.NEW_DECORATION_BATHROOM);
				Badge(b.buttonClothes.transform, NotificationBadgeController.VALUE_TYPE.NEW_CLOTHES_BADGE);
				Badge(b.buttonFood.transform, NotificationBadgeController.VALUE_TYPE.NEW_FOOD_BADGE);
			}, canvas);
			// The buttons to the other scenes, with their badges.
			foreach (var button in new[] { ("ButtonMinigames", NotificationBadgeController.VALUE_TYPE.NEW_MINIGAMES_BADGE), ("ButtonAlbum", NotificationBadgeController.VALUE_TYPE.STICKERS_PACKS_BADGE_COUNT),
					("ButtonDailyMission", NotificationBadgeController.VALUE_TYPE.AVAILABLE_DAILY_MISION_BADGE), ("ButtonBlog", NotificationBadgeController.VALUE_TYPE.BLOG_PENDING_ENTRY) })
				Badge(Tagged(button.Item1, "Untagged", canvas).transform, button.Item2);
			Engine.Spawn<InitialPackButtonController>("InitialPackButton", null, canvas);
			RoulettePopup(canvas);

			// The scene controller, and the room dirt (one DirtController; its images sit under it, always active,
			// each dirt image named by DIRT_ELEMENT, with a Canvas and a Button that picks it up); the two reference each other.
			Engine.Spawn<MainSceneController>("MainSceneController", m => {
				// The rooms are handed over in the order built above.
				m.rooms = rooms;
				// Edit mode (hidden until a room shop button opens it) holds the decoration selector.
				m.editModeContainer.SetActive(false);
				Engine.Spawn<DecorationShopSelectorController>("DecorationShopSelector", null, m.editModeContainer.transform);
				m.character = character;
				// The dirt controller gets its back-reference during its own setup;
				// m.dirtController is assigned only after Spawn returns, which links the two both
				// ways.
				m.dirtController = Engine.Spawn<DirtController>("DirtController", d => {
					d.mainSceneController = m;
					// Each of the three room lists gets one Image per DIRT_ELEMENT name, in enum
					// order, so every list holds the same names. Each Image's Button passes that
					// same Image's GameObject to CleanElement.
					foreach (System.Collections.Generic.List<UnityEngine.UI.Image> list in new[] { d.dirtKitchenElements, d.dirtDinningroomElements, d.dirtBathroomElements })
						foreach (string name in System.Enum.GetNames(typeof(DIRT_ELEMENT)))
							list.Add(Engine.Spawn<UnityEngine.UI.Image>(name, i => { i.gameObject.AddComponent<Canvas>(); i.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => d.CleanElement(i.gameObject)); }, d.transform));
					// A tap on the dirt background goes to CleanDirtBg, separate from the
					// per-element buttons.
					d.dirtBg.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(d.CleanDirtBg);
				}, canvas);
			});
		};
		// The developers' viewer of the pet's animations.
		Engine.scenes["DevAnimationsScene"] = () => {
			Engine.Spawn<DevAnimationsController>("DevAnimations", d => {
				// The viewer gets its own skeleton and animation controller on its own object, as
				// the pet does in Pet.
				d.characterAnimation = d.gameObject.AddComponent<Spine.Unity.SkeletonAnimation>();
				d.characterAnimationController = d.gameObject.AddComponent<CharacterAnimationController>();
			});
		};
		Engine.scenes["MinigamesScene"] = () => {
			// The canvas stays inactive until the last line of this builder, so every panel
			// reference below is set before anything under it becomes active.
			Transform canvas = Inactive("Canvas");
			// The two ranking panels are built first, because UIPanelMinigame's setup needs to
			// reference them.
			UIPanelMinigameDailyRanking daily = Panel<UIPanelMinigameDailyRanking>("UIPanelMinigameDailyRanking", canvas, p => p.rankingListElement = RankingRow(p.transform));
			UIPanelMinigameGlobalRanking global = Panel<UIPanelMinigameGlobalRanking>("UIPanelMinigameGlobalRanking", canvas, p => p.rankingListElement = RankingRow(p.transform));
			PopupEnergyOptionsController energy = Panel<PopupEnergyOptionsController>("PopupEnergyOptions", canvas);
			UIPanelMinigame panel = Panel<UIPanelMinigame>("UIPanelMinigame", canvas, p => {
				p.UIPanelMinigameDailyRanking = daily;
				p.UIPanelMinigameGlobalRanking = global;
				p.popupEnergyOptions = energy;
			});
			UIPanelGlobalRanking trophies = Panel<UIPanelGlobalRanking>("UIPanelGlobalRanking", canvas, p => {
				p.rankingListElement = RankingRow(p.transform);
				// There are three prize rows. In each, the two Label children become Text and
				// StickersPackIcon becomes an Image, following the naming rule in Labels.
				for (int i = 0; i < 3; i++) p.globalPrizesElements.Add(Labelled("GlobalPrize", p.transform, "LabelTrophiesQuantity", "LabelStickersPacksQuantity", "StickersPackIcon"));
			});
			UIPanelUnlockAllGames unlock = Panel<UIPanelUnlockAllGames>("UIPanelUnlockAllGames", canvas);
			// The icon is spawned active under the canvas and handed to the controller as its
			// reference object.
			MinigameIconObjectController icon = Engine.Spawn<MinigameIconObjectController>("MinigameIcon", null, canvas);
			Engine.Spawn<MinigamesSceneController>("MinigamesSceneController", c => {
				c.refMinigameIconObject = icon.gameObject;
				c.UIPanelMinigame = panel;
				c.UIPanelGlobalRanking = trophies;
				c.UIPanelUnlockAllMinigames = unlock;
			}, canvas);
			canvas.gameObject.SetActive(true);
		};
		Engine.scenes["BasketMiniGameScene"] = () => {
			// The root is inactive, and every object below is placed under it; the last line of
			// this builder activates it.
			Transform scene = MinigameScene();
			// The camera is centred on the origin, not on (540, 960) as in the other pixel scenes.
			PixelCamera(Vector2.zero);
			// Prefab builds the ball only the first time this path's object is seen, so loading
			// this scene again does not add a second Rigidbody2D or collider.
			GameObject ball = Prefab("Prefabs/MiniGames/Basket/BasketBall", go => {
				Rigidbody2D body = go.AddComponent<Rigidbody2D>();
				body.isKinematic = true;
				body.gravityScale = 100;
				go.AddComponent<SpringJoint2D>();
				go.AddComponent<CircleCollider2D>().radius = 40;
				go.AddComponent<TriggerBall>();
			});
			// Because these objects carry tags, a "hit" line can name the tag; Program.Colliders
			// looks up a tag before it looks up a name.
			Tagged("MidPoint", "minigame.basket.midpoint", scene).AddComponent<Rigidbody2D>().isKinematic = true;
			// Each colour gets a Star and a Need trigger, tagged with that colour, for six
			// triggers in all.
			foreach (string colour in new[] { "red", "green", "yellow" }) {
				Tagged("Star", "minigame.basket.star." + colour, scene).AddComponent<BoxCollider2D>().isTrigger = true;
				Tagged("Need", "minigame.basket.need." + colour, scene).AddComponent<BoxCollider2D>().isTrigger = true;
			}
			Tagged("Down", "minigame.basket.down", scene).AddComponent<BoxCollider2D>().isTrigger = true;
			Engine.Spawn<BasketMiniGameManager>("BasketMiniGameManager", m => {
				m.gameObject.AddComponent<TimerMiniGameController>();
				// Both the timer and the extra continue time are given to the manager, which the
				// other timed minigames (Run, Piano) repeat.
				m.extraContinueTime = 10f;
			}, scene);
			Engine.Spawn<BasketBoardGameController>("BasketBoardGameController", b => {
				b.minTimeSpawn = 4f;
				b.maxTimeSpawn = 8f;
				// Tagging the board's timer icon and adding a trigger collider lets a "hit" line
				// reach it under the tag minigame.basket.timer.
				b.TimerIcon.tag = "minigame.basket.timer";
				b.TimerIcon.AddComponent<BoxCollider2D>().isTrigger = true;
			}, scene);
			Engine.Spawn<PlayerBasketMiniGameController>("PlayerBasketMiniGameController", p => {
				p.basketBallPrefab = ball;
				// The field name is used exactly as the player behaviour declares it.
				p.maxStrtch = 150f;
			}, scene);
			scene.gameObject.SetActive(true);
		};
		Engine.scenes["BubblesMiniGameScene"] = () => {
			Transform scene = MinigameScene();
			PixelCamera(new Vector2(540, 960));
			// Only the bubble prefab carries the bubble tag, so copies made from it share the tag.
			GameObject bubble = Prefab("Prefabs/MiniGames/Bubbles/Bubble", go => {
				go.tag = "minigame.bubbles.bubble";
				SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
				sprite.sprite = new Sprite();
				// The sprite is given an explicit 120×120 size, because the empty Sprite carries
				// no size of its own.
				sprite.size = new Vector2(120, 120);
				Rigidbody2D body = go.AddComponent<Rigidbody2D>();
				body.isKinematic = true;
				body.gravityScale = 0;
				go.AddComponent<CircleCollider2D>();
				go.AddComponent<BubbleCell>();
			});
			Tagged("BubblesLimit", "minigame.bubbles.bubbleslimit", scene).AddComponent<BoxCollider2D>().isTrigger = true;
			Tagged("TopLimit", "minigame.bubbles.toplimit", scene).AddComponent<BoxCollider2D>().isTrigger = true;
			Engine.Spawn<BubblesMiniGameManager>("BubblesMiniGameManager", null, scene);
			Engine.Spawn<BubblesBoardGameController>("BubblesBoardGameController", b => {
				b.bubblePrefab = bubble;
				// These four values are the board's inspector settings. The grid and panel sizes
				// are counts handed to BubblesBoardGameController as they stand.
				b.gridEmptyWidth = 8;
				b.gridEmptyHeight = 14;
				b.bubblePanelHeight = 5;
				b.colorsAmount = 3;
				// The board's first cell at the top right, its rows (running to the left) added upwards as it moves down.
				b.bubblesParent = Engine.Spawn<Transform>("Bubbles", t => {
					// The parent is rotated by −120° around z, so moves along its local axes come
					// out turned in world space.
					t.position = new Vector3(960, 1800);
					t.rotation = Quaternion.Euler(0, 0, -120);
				}, scene);
			}, scene);
			BubblesPlayerController player = Engine.Spawn<BubblesPlayerController>("BubblesPlayerController", p => {
				// The spawn point is a child of the player at (540, 200), near the bottom middle
				// of the 1080-wide view.
				p.currentBubbleSpawnPosition = Engine.Spawn<Transform>("CurrentBubble", t => t.position = new Vector3(540, 200), p.transform);
			}, scene);
			// The guide line is a child of the player, so it follows the player's transform.
			Engine.Spawn<GuideLine>("GuideLine", null, player.transform);
			scene.gameObject.SetActive(true);
		};
		Engine.scenes["FindMiniGameScene"] = () => {
			Transform scene = MinigameScene();
			PixelCamera(new Vector2(540, 960));
			// Each cup has a 200×250 box collider, so a touch or a "hit" line can pick it out.
			GameObject cup = Prefab("Prefabs/MiniGames/Find/Cup", go => {
				go.tag = "minigame.find.cup";
				go.AddComponent<BoxCollider2D>().size = new Vector2(200, 250);
				go.AddComponent<FindCup>();
			});
			Engine.Spawn<FindMiniGameManager>("FindMiniGameManager", null, scene);
			Engine.Spawn<FindBoardGameController>("FindBoardGameController", b => {
				b.cupPrefab = cup;
				// The cup slots, in rows of three (two for four cups), row by row from the top.
				foreach (int n in new[] { 3, 4, 6 }) {
					Transform[] points = new Transform[n];
					int cols = n == 4 ? 2 : 3;
					for (int i = 0; i < n; i++) {
						points[i] = Tagged("Cup" + n + "-" + i, "Untagged", b.transform).transform;
						// For three cups, x = 1080·(col+1)/4 gives 270, 540 and 810, all at y 900.
						// For four cups, x is 360 or 720 and y is 1100 then 700. For six cups,
						// three columns run over the rows at y 1100 and 700.
						points[i].position = new Vector3(1080 * (i % cols + 1) / (cols + 1), n == 3 ? 900 : 1100 - 400 * (i / cols));
					}
					Set(b, "cups" + n + "Position", points);
				}
			}, scene);
			scene.gameObject.SetActive(true);
		};
		Engine.scenes["FoodShopScene"] = () => {
			// The cart container is a bare root object with no components, found only by its name.
			new GameObject("ShoppingCartContainer");
			Engine.Spawn<FoodShopSceneController>("FoodShopSceneController", c => {
				for (int i = 0; i < 6; i++) {
					// Each of the six food elements gets a Button and its own Shelf child.
					c.food.Add(Engine.Spawn<FoodElementController>("Food" + i, f => {
						f.gameObject.AddComponent<UnityEngine.UI.Button>();
						f.foodShelf = Engine.Spawn<FoodShelfController>("Shelf", null, f.transform);
					}, c.transform));
				}
				// These two plain objects are what the controller hides while the tutorial runs.
				c.elementsToHideInTutorial = new[] { Tagged("ButtonBack", "Untagged", c.transform), Tagged("ButtonPotions", "Untagged", c.transform) };
				// The pet here is passive (manual, not interactable) and is spawned inactive
				// because active is false.
				c.character = Pet(c.transform, true, false).gameObject;
			});
		};
		Engine.scenes["PotionsShopScene"] = () => {
			Engine.Spawn<PotionsShopSceneController>("PotionsShopSceneController", c => {
				for (int i = 0; i < 5; i++) c.potions.Add(Engine.Spawn<PotionElementController>("Potion" + i, p => p.gameObject.AddComponent<UnityEngine.UI.Button>(), c.transform));
			});
		};
		Engine.scenes["ClothesShopScene"] = () => {
			// Passing null as the parent puts the pet at the scene root. With shown false, this
			// pet stays interactable.
			Pet(null, false);
			// The selector is spawned inactive at the root; each slot below holds a reference to
			// it.
			ClothesShopSelectorController selector = Engine.Spawn<ClothesShopSelectorController>("ClothesShopSelector", null, null, false);
			Engine.Spawn<ClothesShopSceneController>("ClothesShopSceneController", c => {
				foreach (string type in new[] { "hats", "glasses", "skins", "jackets", "others" }) {
					c.slotControllers.Add(Engine.Spawn<ClothesSlotController>(type, s => {
						// A slot's type is the same word as its object's name, one of the five
						// listed.
						s.type = type;
						s.clothesShopSelector = selector;
						// Every slot gets Background and Icon children, each with an Image.
						foreach (string child in new[] { "Background", "Icon" }) Tagged(child, "Untagged", s.transform).AddComponent<UnityEngine.UI.Image>();
					}, c.transform));
				}
			});
		};
		Engine.scenes["CashShopScene"] = () => {
			// The cash bar goes at the root, because this scene has no canvas.
			CashBar(null);
			Engine.Spawn<CashShopSceneController>("CashShopSceneController", c => {
				// The arrays are sized to exactly the three packs filled below.
				c.coinsProductButtonControllers = new CoinsProductButtonController[3];
				c.diamondsProductButtonControllers = new DiamondsProductButtonController[3];
				for (int i = 0; i < 3; i++) {
					c.coinsProductButtonControllers[i] = Engine.Spawn<CoinsProductButtonController>("CoinsPack" + i, null, c.transform);
					c.diamondsProductButtonControllers[i] = Engine.Spawn<DiamondsProductButtonController>("DiamondsPack" + i, null, c.transform);
				}
			});
		};
		Engine.scenes["BlogScene"] = () => {
			Engine.Spawn<BlogSceneController>("BlogSceneController");
		};
		Engine.scenes["AlbumScene"] = () => {
			// The album canvas is held inactive until all its references are in place, as in the
			// other canvas scenes.
			Transform canvas = Inactive("Canvas");
			CashBar(canvas);
			AlbumPrizeButtonContoller prize = Engine.Spawn<AlbumPrizeButtonContoller>("ButtonPrize", b => {
				b.gameObject.AddComponent<UnityEngine.UI.Image>();
				b.gameObject.AddComponent<UnityEngine.UI.Button>();
			}, canvas);
			var sheets = new System.Collections.Generic.List<StickersSheetElementController>();
			StickersSheetSelectorController selector = Engine.Spawn<StickersSheetSelectorController>("StickersSheetSelector", s => {
				s.buttonPrize = prize;
				// The container array has room for the two sheets built in the loop.
				s.stickersSheetContainers = new GameObject[2];
				for (int i = 0; i < 2; i++) {
					sheets.Add(Engine.Spawn<StickersSheetElementController>("StickersSheet" + (i + 1), e => {
						// The sheets are numbered 1 and 2, and the second sits 1080 to the right
						// of the first. These setups read the loop's i, so they get the right
						// value only because they run inside that pass's Spawn call.
						e.sheet = (STICKERS_SHEETS)(i + 1);
						e.transform.localPosition = new Vector3(1080 * i, 0, 0);
						// Sticker labels run on across the sheets: sheet 1 shows "#1" to "#6", and
						// sheet 2 shows "#7" to "#12", from 6·i+n.
						for (int n = 1; n <= 6; n++) e.stickerElements.Add(Engine.Spawn<StickerElementController>("Sticker", x => x.idLabel.text = "#" + (6 * i + n), e.transform));
					}, s.panel));
					// The containers point at the same sheet objects kept in the sheets list,
					// which the stack also receives below.
					s.stickersSheetContainers[i] = sheets[i].gameObject;
				}
			}, canvas);
			// The prize element prefab is only tagged here, and only the first time its object is
			// seen.
			Prefab("Prefabs/StickerPrizeElement", go => go.tag = "StickerPrizeElement");
			StickersPacksStackController stack = Engine.Spawn<StickersPacksStackController>("StickersPacksStack", st => {
				st.sheets = sheets;
				for (int i = 0; i < 3; i++) st.stackOfStickersPacks.Add(Engine.Spawn<Spine.Unity.SkeletonGraphic>("StickersPack", g => g.gameObject.AddComponent<UnityEngine.UI.Button>(), st.transform));
				// One loop of seven passes makes 3 normal, 5 special and 7 unique pack positions,
				// all as bare root objects.
				for (int i = 0; i < 7; i++) {
					if (i < 3) st.normalPackPositions.Add(new GameObject("NormalPackPosition"));
					if (i < 5) st.specialPackPositions.Add(new GameObject("SpecialPackPosition"));
					st.uniquePackPositions.Add(new GameObject("UniquePackPosition"));
				}
			}, canvas);
			UIPanelStickersPacksShop shop = Panel<UIPanelStickersPacksShop>("UIPanelStickersPacksShop", canvas, p => {
				// The shop panel holds three pack elements.
				for (int i = 0; i < 3; i++) p.stickersPacks.Add(Engine.Spawn<StickersPackElement>("StickersPackElement", null, p.transform));
			});
			Engine.Spawn<AlbumSceneController>("AlbumSceneController", a => {
				a.stickersSheetsSelector = selector;
				a.StickersPacksShop = shop;
				a.stickersPacksStackController = stack;
			}, canvas);
			canvas.gameObject.SetActive(true);
		};
		Engine.scenes["PlayerAccountScene"] = () => {
			Transform canvas = Inactive("Canvas");
			// The level-up panel's pet is passive and active, so it shows inside the panel
			// whenever the panel is open.
			UIPanelLevelUp levelUp = Panel<UIPanelLevelUp>("UIPanelLevelUp", canvas, p => p.character = Pet(p.transform, true));
			LevelPathController path = Engine.Spawn<LevelPathController>("LevelPath", l => {
				l.panelLevelUp = levelUp;
				// The line sits under the path's element container and holds the level elements as
				// its children.
				Transform line = new GameObject("LevelLine").transform;
				line.SetParent(l.levelElementsContainer.transform, false);
				// There are sixty elements, named "1" to "60", each with an Image, a LevelLabel
				// Text and a StickerPackIcon Image.
				for (int level = 1; level <= 60; level++) {
					Engine.Spawn<LevelPathElementController>(level.ToString(), e => {
						e.gameObject.AddComponent<UnityEngine.UI.Image>();
						Engine.Spawn<UnityEngine.UI.Text>("LevelLabel", null, e.transform);
						Engine.Spawn<UnityEngine.UI.Image>("StickerPackIcon", null, e.transform);
					}, line);
				}
			}, canvas);
			Engine.Spawn<PlayerAccountSceneController>("PlayerAccountSceneController", p => {
				p.levelPathController = path;
				// The settings panel starts hidden. The credits panel and its button are spawned
				// inside it, so they are reachable only once settings are open.
				p.settingsPanel.SetActive(false);
				UIPanelCredits credits = Panel<UIPanelCredits>("UIPanelCredits", p.settingsPanel.transform);
				// Clicking the credits button calls credits.OpenPanel, so a "tap" on this button
				// opens the inactive credits panel.
				Engine.Spawn<UnityEngine.UI.Button>("ButtonCredits", null, p.settingsPanel.transform).onClick.AddListener(credits.OpenPanel);
			}, canvas);
			canvas.gameObject.SetActive(true);
		};
		Engine.scenes["DailyMissionScene"] = () => {
			Transform canvas = Inactive("Canvas");
			CashBar(canvas);
			Engine.Spawn<DailyMissionSceneController>("DailyMissionSceneController", d => {
				// Each of the five days gets an Image and a daily-mission timer whose prefix and
				// ready texts are empty, so it shows nothing extra around the time.
				for (int day = 1; day <= 5; day++) d.dailyMissionDayControllers.Add(Engine.Spawn<DailyMissionDayController>("Day" + day, c => {
					c.gameObject.AddComponent<UnityEngine.UI.Image>();
					c.timerInfo = Engine.Spawn<TimerController>("TimerInfo", t => {
						t.timerType = TimerController.TIMER_TYPE.DAILY_MISSION;
						t.prefixText = t.readyText = "";
					}, c.transform).gameObject;
				}, d.transform));
			}, canvas);
			canvas.gameObject.SetActive(true);
		};
		Engine.scenes["CarMiniGameScene"] = () => {
			// The holder is created under the root, so prefab pieces stay inactive while the rest
			// of the scene wakes.
			Transform root = MinigameScene(), prefabs = Holder(root);
			Camera.main.orthographicSize = 960;
			Engine.Spawn<CarMiniGameManager>("CarMiniGameManager", null, root);
			Engine.Spawn<CarBoardGameController>("CarBoardGame", b => {
				// The road background gets a sprite and AdjustScreen on the board's road object.
				b.roadBackground.AddComponent<SpriteRenderer>().sprite = new Sprite();
				b.roadBackground.AddComponent<AdjustScreen>();
			}, root);
			// The destroyer sits at y −1100, 500 below the player car at −600.
			Engine.Spawn<Transform>("Destroyer", t => t.position = new Vector3(0, -1100), root);
			Engine.Spawn<PlayerCarMovement>("PlayerCar", p => {
				p.horizontalSpeed = 400;
				p.transform.position = new Vector3(0, -600);
				p.gameObject.AddComponent<SpriteRenderer>();
				p.gameObject.AddComponent<BoxCollider2D>();
				p.gameObject.AddComponent<Depth>();
			}, root);
			Engine.Spawn<WaveGeneratorController>("WaveGenerator", w => {
				w.currentDifficulty = 1;
				w.maxDifficulty = 10;
				w.wavesPerLevel = 3;
				w.accelerationPerLevel = 0.1f;
				// Nine spawn points form a 3×3 grid under the generator's first child, named
				// "row-column". Columns are at x −130, 0 and 130, and rows are at y 1100, 1400 and
				// 1700; for example, i = 4 is "1-1" at (0, 1400).
				for (int i = 0; i < 9; i++) Engine.Spawn<Transform>(i / 3 + "-" + i % 3, t => t.position = new Vector3(-130 + 130 * (i % 3), 1100 + 300 * (i / 3)), w.transform.GetChild(0));
				// The obstacle weights are 4, 1, 1, 2 and 2, adding up to 10. Hole and Oil use
				// trigger colliders, while the three cars keep solid ones.
				Set(w, "obstacles", new[] {
					Piece<Car>(prefabs, "Car", "minigame.car.enemycar", c => c.probability = 4).gameObject,
					Piece<CarFargo>(prefabs, "CarFargo", "minigame.car.enemycar", c => c.probability = 1).gameObject,
					Piece<CarCobra>(prefabs, "CarCobra", "minigame.car.enemycar", c => c.probability = 1).gameObject,
					Piece<RoadObstacle>(prefabs, "Hole", "minigame.car.hole", o => { o.probability = 2; o.GetComponent<BoxCollider2D>().isTrigger = true; }).gameObject,
					Piece<RoadObstacle>(prefabs, "Oil", "minigame.car.oil", o => { o.probability = 2; o.GetComponent<BoxCollider2D>().isTrigger = true; }).gameObject });
				// The single power-up, a star, uses a trigger collider.
				Set(w, "powerups", new[] { Piece<RoadObstacle>(prefabs, "Star", "minigame.car.star", o => o.GetComponent<BoxCollider2D>().isTrigger = true).gameObject });
			}, root);
			root.gameObject.SetActive(true);
		};
		Engine.scenes["RunMiniGameScene"] = () => {
			// Prefab pieces go under the inactive holder, while the player, the limits and the
			// initial platform sit under the root.
			Transform root = MinigameScene(), prefabs = Holder(root);
			// The runner stands on the initial platform's top (a platform's top is its position plus its middle sprite's height).
			PlayerCharacterController player = Engine.Spawn<PlayerCharacterController>("PlayerCharacter", p => {
				p.gameObject.AddComponent<BoxCollider2D>();
				p.transform.position = new Vector3(0, 1);
			}, root);
			Engine.Spawn<RunMiniGameManager>("RunMiniGameManager", m => {
				m.gameObject.AddComponent<TimerMiniGameController>();
				m.extraContinueTime = 10f;
				m.playerCharacterController = player;
			}, root);
			// The initial platform is 5 blocks wide, so its middle sprite is 10×1, and it stays at
			// the origin.
			Platform(root, "Initial Platform", 5);
			Engine.Spawn<RunBoardGameController>("RunBoardGame", b => {
				b.platformsTypeA = new GameObject[5];
				// Platforms 1 to 5 have 1 to 5 blocks, giving middle sprites 2 to 10 wide.
				for (int i = 0; i < 5; i++) b.platformsTypeA[i] = Platform(prefabs, "Platform" + (i + 1), i + 1);
				b.bushes = new[] { Piece<Transform>(prefabs, "Bush", "Untagged").gameObject };
				b.runCoin = Piece<Transform>(prefabs, "Coin", "minigame.run.coin").gameObject;
				b.rocket = Piece<Transform>(prefabs, "Rocket", "minigame.run.rocket").gameObject;
				b.goPlayerCharacter = player.gameObject;
				// The limits sit 4 above and 4 below the origin, as world points the board reads.
				b.topLimitPoint = Engine.Spawn<Transform>("TopLimitPoint", t => t.position = new Vector3(0, 4), root).gameObject;
				b.bottomLimitPoint = Engine.Spawn<Transform>("BottomLimitPoint", t => t.position = new Vector3(0, -4), root).gameObject;
			}, root);
			root.gameObject.SetActive(true);
		};
		Engine.scenes["TrainMiniGameScene"] = () => {
			Transform root = MinigameScene(), prefabs = Holder(root);
			Engine.Spawn<TrainMiniGameManager>("TrainMiniGameManager", null, root);
			// Both train prefabs share this centre object and a 9-second lap; the inverted one
			// runs the other way.
			GameObject center = Engine.Spawn<Transform>("TrackCenter", null, root).gameObject;
			Engine.Spawn<TrainBoardGameController>("TrainBoardGame", b => b.trainsPrefabs = new[] {
				Piece<TrainEnemy>(prefabs, "TrainEnemy", "minigame.train.enemy", e => { e.center = center; e.lapDuration = 9; }).gameObject,
				Piece<TrainEnemy>(prefabs, "TrainEnemyInverted", "minigame.train.enemy", e => { e.center = center; e.lapDuration = 9; e.invertDir = true; }).gameObject }, root);
			// The stars, goal and player train are live pieces under the root, not prefabs.
			for (int i = 0; i < 3; i++) Piece<Transform>(root, "Star" + i, "minigame.train.star");
			Piece<Transform>(root, "Goal", "minigame.train.goal");
			Piece<TrainPlayerController>(root, "PlayerTrain", "Player", p => { p.speed = 1; p.controlable = true; });
			root.gameObject.SetActive(true);
		};
		Engine.scenes["TrafficMiniGameScene"] = () => {
			Transform root = MinigameScene(), prefabs = Holder(root);
			Engine.Spawn<TrafficMiniGameManager>("TrafficMiniGameManager", null, root);
			Engine.Spawn<Transform>("TutorialPad", null, root);
			Engine.Spawn<Transform>("TileDestroyer", t => t.position = new Vector3(0, -1200), root);
			// The screen's edges (bottom, left, right): the cat that leaves the screen ends the game.
			foreach (var e in new[] { (0f, -1010f, 1080f, 100f), (-590f, 0f, 100f, 1920f), (590f, 0f, 100f, 1920f) }) {
				// Each edge is 100 thick and sits just outside a 1080×1920 area centred on the
				// origin. The left one spans x −640 to −540, and the bottom one spans y −1060 to
				// −960.
				BoxCollider2D edge = Tagged("DeadlyBound", "minigame.traffic.deadlybound", root).AddComponent<BoxCollider2D>();
				edge.transform.position = new Vector3(e.Item1, e.Item2);
				edge.size = new Vector2(e.Item3, e.Item4);
			}
			// The player cat is tagged Player and gets an Image and a Canvas on top of Piece's
			// sprite and collider.
			TrafficPlayerController player = Piece<TrafficPlayerController>(root, "PlayerCat", "Player", p => { p.gameObject.AddComponent<UnityEngine.UI.Image>(); p.gameObject.AddComponent<Canvas>(); });
			GameObject[] cars = { Piece<TrafficCarBehavior>(prefabs, "Car", "minigame.traffic.car").gameObject, Piece<TrafficTruckBehavior>(prefabs, "Truck", "minigame.traffic.car").gameObject };
			GameObject[] trains = { Piece<TrafficTrainBehavior>(prefabs, "Train", "minigame.traffic.car").gameObject };
			GameObject[] trunks = { Piece<RectTransform>(prefabs, "Trunk", "minigame.traffic.branch", t => t.sizeDelta = new Vector2(285, 80)).gameObject };
			GameObject[] stars = { Piece<Transform>(prefabs, "Star", "minigame.traffic.star").gameObject };
			Engine.Spawn<TrafficBoardGameController>("TrafficBoardGame", b => {
				b.player = player;
				// The tiles' parent is moved under the board's parent, keeping its local values,
				// so the board and its rows move together.
				b.tilesParent.SetParent(b.boardParent, false);
				// The rows stand one above the other: the tiles' parent stacks them bottom up, each tile a row 95 high.
				b.tilesParent.gameObject.AddComponent<UnityEngine.UI.VerticalLayoutGroup>().reverseArrangement = true;
				// These are private fields set through Set, as the inspector would set them.
				Set(b, "initialBoardSpeed", 30f);
				Set(b, "boardSpeedPerTile", 2f);
				Set(b, "maxBoardSpeed", 120f);
				Set(b, "initialGrassCount", 4);
				GameObject[] tiles = new GameObject[12];
				// Twelve tile prefabs are made, each 1080×95. Only tiles 1, 2 and 3 get a
				// TrafficSpawner; tile 0 and tiles 4 to 11 get none.
				for (int i = 0; i < 12; i++) tiles[i] = Piece<TileDestroyer>(prefabs, "Tile" + i, "minigame.traffic.tile", t => {
					t.gameObject.AddComponent<UnityEngine.UI.Image>();
					t.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 95);
					if (i < 1 || i > 3) return;
					TrafficSpawner s = t.gameObject.AddComponent<TrafficSpawner>();
					s.minDuration = 4;
					s.maxDuration = 6;
					// The two spawn points sit at local x ±600, 60 beyond each side of a 1080-wide
					// tile.
					Set(s, "spawners", new[] { Engine.Spawn<Transform>("SpawnerLeft", p => p.localPosition = new Vector3(-600, 0), t.transform), Engine.Spawn<Transform>("SpawnerRight", p => p.localPosition = new Vector3(600, 0), t.transform) });
					Set(s, "trafficVehiclesPrefabs", cars);
					Set(s, "trafficTrainsPrefabs", trains);
					Set(s, "trafficTrunksPrefabs", trunks);
					Set(s, "starPrefabs", stars);
				}).gameObject;
				Set(b, "tilesTerrainPrefabs", tiles);
			}, root);
			root.gameObject.SetActive(true);
		};
		Engine.scenes["PianoMiniGameScene"] = () => {
			Transform root = MinigameScene(), prefabs = Holder(root);
			Engine.Spawn<PianoMiniGameManager>("PianoMiniGameManager", m => {
				m.gameObject.AddComponent<TimerMiniGameController>();
				m.extraContinueTime = 10f;
			}, root);
			Engine.Spawn<TutorialController>("Tutorial", null, root);
			Engine.Spawn<PianoBoardGameController>("PianoBoardGame", b => {
				// Piece adds the SpriteRenderer before this setup runs, so GetComponent finds it
				// here. Four layer children, Layer1 to Layer4, are stacked on the tile.
				b.prefabTile = Piece<Transform>(prefabs, "Tile", "Untagged", t => {
					t.GetComponent<SpriteRenderer>().sprite = new Sprite();
					for (int i = 1; i < 5; i++) Engine.Spawn<SpriteRenderer>("Layer" + i, s => s.sprite = new Sprite(), t);
				}).gameObject;
				// The border sprite object is live under the root and is stored in a private
				// field.
				Set(b, "borderTilesSpriteGO", Engine.Spawn<SpriteRenderer>("BorderTiles", s => s.sprite = new Sprite(), root).gameObject);
			}, root);
			root.gameObject.SetActive(true);
		};
	}

	// The intro's adopt popup: hidden and faded out until the intro ends; the error label and the black front are clear.
	static void AdoptPopup(GameObject popup, Component animation, UnityEngine.UI.Graphic errorLabel, UnityEngine.UI.Graphic blackFront)
	{
		// The popup is hidden and its CanvasGroup alpha is 0, so it becomes visible only once it
		// is both activated and faded in.
		popup.SetActive(false);
		popup.AddComponent<CanvasGroup>().alpha = 0;
		animation.gameObject.SetActive(false);
		// Both graphics are set to black with zero alpha, so they start fully transparent.
		errorLabel.color = blackFront.color = new Color(0, 0, 0, 0);
	}

	// The scene's camera, one world unit a screen pixel, centred on that point.
	static void PixelCamera(Vector2 centre)
	{
		// An orthographic size of 960 makes the view 1920 units tall. With centre (540, 960), a
		// 1080-wide screen covers x 0–1080 and y 0–1920, one unit per pixel.
		Engine.Spawn<Camera>("Main Camera", c => {
			c.gameObject.tag = "MainCamera";
			c.orthographicSize = 960;
			// z = −10 keeps the camera in front of objects at z 0.
			c.transform.position = new Vector3(centre.x, centre.y, -10);
		});
	}

	// A button's badge: the count of what is new behind the button (its value type), hidden at zero.
	static void Badge(Transform button, NotificationBadgeController.VALUE_TYPE type)
	{
		// The badge is spawned as a child named "Badge", which is what Program.Show prints as the
		// parent/name of each badge.
		Engine.Spawn<NotificationBadgeController>("Badge", b => b.valueType = type, button);
	}

	// A minigame scene's root, with the UI view.
	static Transform MinigameScene()
	{
		// The root is inactive; each minigame builder activates it on its last line.
		Transform scene = Inactive("Scene");
		Engine.Spawn<MiniGameUIView>("MiniGameUIView", null, scene);
		return scene;
	}

	// Prefabs: kept under an inactive holder, so only their copies wake.
	static Transform Holder(Transform root)
	{
		// The fourth argument, false, spawns the holder inactive.
		return Engine.Spawn<Transform>("Prefabs", null, root, false);
	}

	/// <summary>
	/// Piece adds the tag, a SpriteRenderer and a BoxCollider2D before the setup runs, so a setup
	/// can read them with GetComponent, as the Hole, Oil and Piano tile setups do.
	/// </summary>
	static T Piece<T>(Transform parent, string name, string tag, System.Action<T> setup = null) where T : Component
	{
		return Engine.Spawn<T>(name, c => {
			c.gameObject.tag = tag;
			c.gameObject.AddComponent<SpriteRenderer>();
			c.gameObject.AddComponent<BoxCollider2D>();
			if (setup != null) setup(c);
		}, parent);
	}

	// A Run platform: its sprite and two child sprites, the last one sized to the platform's blocks.
	static GameObject Platform(Transform parent, string name, int blocks)
	{
		// The Left child has no size set, and the Middle child is 2 units wide per block and 1
		// unit high.
		return Piece<Transform>(parent, name, "Untagged", t => {
			Engine.Spawn<SpriteRenderer>("Left", null, t);
			Engine.Spawn<SpriteRenderer>("Middle", s => s.size = new Vector2(blocks * 2, 1), t);
		}).gameObject;
	}

	/// <summary>
	/// Set writes a field of any visibility through reflection. A wrong field name makes GetField
	/// return null, and the SetValue call then throws.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
	}

	/// <summary>
	/// SetParent with false keeps the new object's local values. A null parent leaves the object at
	/// the root.
	/// </summary>
	static GameObject Tagged(string name, string tag, Transform parent)
	{
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.SetParent(parent, false);
		return go;
	}

	// An object with Text children of those names (the last may be an Image).
	static GameObject Labelled(string name, Transform parent, params string[] labels)
	{
		return Labels(Tagged(name, "Untagged", parent), labels);
	}

	/// <summary>
	/// A name starting with "Label" gets a Text, and any other name gets an Image. For example, the
	/// roulette's "Label" becomes Text and its "Icon" becomes an Image.
	/// </summary>
	internal static GameObject Labels(GameObject go, params string[] labels)
	{
		foreach (string label in labels) {
			GameObject child = Tagged(label, "Untagged", go.transform);
			if (label.StartsWith("Label")) child.AddComponent<UnityEngine.UI.Text>(); else child.AddComponent<UnityEngine.UI.Image>();
		}
		return go;
	}

	// The row of a ranking list: the labels the ranking panels fill, and the avatar.
	static GameObject RankingRow(Transform parent)
	{
		// The row gets six Text labels, then an Image and Outline on the row itself, then an
		// Avatar child with a SkeletonGraphic.
		GameObject row = Labelled("RankingRow", parent, "LabelPosition", "LabelNick", "LabelLevel", "LabelScoreValue", "LabelTrophies", "LabelTrophiesPrize");
		row.AddComponent<UnityEngine.UI.Image>();
		row.AddComponent<UnityEngine.UI.Outline>();
		Tagged("Avatar", "Untagged", row.transform).AddComponent<Spine.Unity.SkeletonGraphic>();
		return row;
	}

	/// <summary>
	/// This set holds every prefab object already built, and it is shared across all scene loads.
	/// </summary>
	static readonly System.Collections.Generic.HashSet<Object> prefabs = new System.Collections.Generic.HashSet<Object>();

	// A prefab (a Resources placeholder, not in the scene) given its components once.
	static GameObject Prefab(string path, System.Action<GameObject> build)
	{
		GameObject go = (GameObject)Resources.Load(path);
		// HashSet.Add returns false for an object already in the set. When Load returns the same
		// object for a path, build is skipped, so components are not added twice on a later scene
		// load.
		if (prefabs.Add(go)) build(go);
		return go;
	}

	// The roulette popup (a panel of MainScene, opened by its button): the wheel, turned by the spin, with a slice per prize of the catalogue, clockwise from the top.
	public static PopupRouletteController RoulettePopup(Transform parent)
	{
		return Panel<PopupRouletteController>("PopupRoulette", parent, p => {
			// The wheel Image sits three levels down: PopupContainer, then RouletteContainer, then
			// RouletteBg.
			Transform wheel = Tagged("RouletteBg", "Untagged", Tagged("RouletteContainer", "Untagged", Tagged("PopupContainer", "Untagged", p.transform).transform).transform).transform;
			p.roulette = wheel.gameObject.AddComponent<UnityEngine.UI.Image>();
			for (int id = 1; id <= 8; id++) {
				GameObject prize = Labelled("Prize" + id, wheel, "Label", "Icon");
				prize.AddComponent<RoulettePrizeObject>();
				// Each slice is 45° further clockwise, starting at 90°. Prize 1 sits at (0, 200),
				// prize 2 at about (141, 141), prize 3 at (200, 0) and prize 5 at (0, −200).
				double slice = (90 - (id - 1) * 45) * System.Math.PI / 180;
				prize.transform.localPosition = new Vector3((float)System.Math.Cos(slice), (float)System.Math.Sin(slice)) * 200;
			}
		});
	}

	// An object the scene holds inactive until everything under it is there (as Unity wakes a scene's objects together).
	static Transform Inactive(string name)
	{
		GameObject go = new GameObject(name);
		// Program.Live's second lookup includes inactive objects, so panels under an inactive root
		// can still be found.
		go.SetActive(false);
		return go.transform;
	}

	// A panel (hidden until opened, faded by its CanvasGroup).
	internal static T Panel<T>(string name, Transform parent, System.Action<T> setup = null) where T : Component
	{
		// The CanvasGroup is added before the setup runs, and the panel is spawned inactive;
		// Program.Live reaches it through its lookup that includes inactive objects.
		return Engine.Spawn<T>(name, p => {
			p.gameObject.AddComponent<CanvasGroup>();
			if (setup != null) setup(p);
		}, parent, false);
	}

	// The pet: its Spine skeleton and the two behaviours that drive it; shown only (manual, not touchable) where it is not played with.
	static CharacterController Pet(Transform parent, bool shown, bool active = true, System.Action<CharacterController> setup = null)
	{
		return Engine.Spawn<CharacterController>("Character", c => {
			if (shown) {
				// A shown pet is put in manual mode and made not interactable, so touches do not
				// drive it.
				c.manualMode = true;
				c.interactable = false;
			}
			// The skeleton and animation controller are added before the caller's setup, so a
			// setup such as MainScene's can rely on them.
			c.characterAnimation = c.gameObject.AddComponent<Spine.Unity.SkeletonAnimation>();
			c.characterAnimationController = c.gameObject.AddComponent<CharacterAnimationController>();
			if (setup != null) setup(c);
		}, parent, active);
	}

	// The coins and diamonds bar, with the reward animation that counts it up and its stacks of coin and diamond icons (prefab).
	public static CashBarController CashBar(Transform parent)
	{
		// The bar is spawned under the given parent; a null parent puts it at the root, as in
		// CashShopScene.
		CashBarController bar = Engine.Spawn<CashBarController>("CashBar", null, parent);
		// There are two stacks, CoinsStack and DiamondsStack, each with 30 icon Images named
		// CoinIcon0–29 and DiamondIcon0–29, built only the first time.
		Prefab("Prefabs/CashStacks", go => {
			foreach (string cash in new[] { "Coin", "Diamond" }) {
				GameObject stack = Tagged(cash + "sStack", "Untagged", go.transform);
				for (int i = 0; i < 30; i++) Tagged(cash + "Icon" + i, "Untagged", stack.transform).AddComponent<UnityEngine.UI.Image>();
			}
		});
		// The reward animator is spawned at the root on every call, so a scene that calls CashBar
		// once gets one animator.
		Engine.Spawn<RewardAnimatorController>("RewardAnimator");
		return bar;
	}
}
