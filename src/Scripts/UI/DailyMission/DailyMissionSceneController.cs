/*
 * Drives the daily-mission screen. On start it requests an interstitial ad with an empty result
 * callback, then calls Load once per second. Load lets DailyMissionController update its state,
 * then fills each day widget in list order, using list position plus one as the day number.
 * LoadCurrentContainer shows the food or minigame panel that matches the current mission type,
 * dimmed and disabled once that mission is accomplished. CollectReward opens a popup with the
 * reward for the current day, marks the mission claimed and reloads. The remaining methods change
 * scenes.
 */
using System.Collections.Generic;
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class DailyMissionSceneController : GenericSceneController
{
    public Image minigameIcon;
    public Text minigameTitle;
    public Image foodToEat;
    public Text foodTitle;
    public GameObject minigameMissionTypeContainer, foodMissionTypeContainer;
    public List<DailyMissionDayController> dailyMissionDayControllers;

    // Use this for initialization
    void Start()
    {
        Singleton<AdsController>.I.ShowIntersitial(delegate (ShowResult obj)
        {

        }
            );
        // The first Load runs at once and then repeats every second. This way the day cards and
        // panel text pick up any state that ManageDailyMission or other code changes while the
        // screen is open.
        this.InvokeRepeating("Load", 0, 1);
    }

    /// <summary>
    /// Sets progress to the target and the status to PENDING_TO_CLAIM. Unless ManageDailyMission
    /// alters it on the next Load, the current day card then shows its claim button.
    /// </summary>
    public void forceCompleteMission(){
        Singleton<DailyMissionController>.I.currentMission.currentValue = Singleton<DailyMissionController>.I.currentMission.valueToReach;
        Singleton<DailyMissionController>.I.currentMission.status = DAILY_MISSION_STATUS.PENDING_TO_CLAIM;
    }

    void Load()
    {
        Singleton<DailyMissionController>.I.ManageDailyMission();
        // Days are 1-based, so the widget at index 0 stands for day 1. Example: with day 3 and
        // five widgets, cards 1 and 2 show COMPLETED, card 3 gets the live mission and cards 4 and
        // 5 show FUTURE.
        int count = 1;
        foreach (DailyMissionDayController dmdc in this.dailyMissionDayControllers)
        {
            if (count == Singleton<DailyMissionController>.I.day)
            {
                // The current day receives the real mission object, so its card reflects that
                // mission's actual status rather than a fixed one.
                dmdc.Load(count,Singleton<DailyMissionController>.I.currentMission);
            }
            else
            if (count > Singleton<DailyMissionController>.I.day)
            {
                dmdc.Load(count, DAILY_MISSION_STATUS.FUTURE);
            }
            else
            if (count < Singleton<DailyMissionController>.I.day)
            {
                dmdc.Load(count, DAILY_MISSION_STATUS.COMPLETED);
            }
            count++;
        }
        // Runs after the cards so the panel text uses the same mission state that
        // ManageDailyMission just set.
        this.LoadCurrentContainer();
    }

    /// <summary>
    /// Handles three mission types. For any other type, both panels keep whatever visibility and
    /// text they had before. Each branch looks up the food or minigame by id with Find and reads
    /// its fields directly.
    /// </summary>
    public void LoadCurrentContainer()
    {
        if (Singleton<DailyMissionController>.I.currentMission.type == DAILY_MISSION_TYPE.EAT_FOOD)
        {
            this.foodMissionTypeContainer.SetActive(true);
            this.minigameMissionTypeContainer.SetActive(false);
            // An accomplished mission greys out its panel at alpha 0.5 and disables its button, so
            // it cannot be opened again.
            if (Singleton<DailyMissionController>.I.IsCurrentMissionAccomplished())
            {
                this.foodMissionTypeContainer.GetComponent<Button>().interactable = false;
                this.foodMissionTypeContainer.GetComponent<CanvasGroup>().alpha = 0.5f;
                this.foodTitle.text = GameObjectTranslator.i18n("DailyMission.MissionAccomplished");
            }
            else
            {
                // The first format argument is the amount still missing. Example: valueToReach 5
                // and currentValue 2 pass 3. The second argument is the translated name of the
                // food whose id matches idFood.
                this.foodTitle.text = string.Format(GameObjectTranslator.i18n("DailyMission.FoodType.Title"), Singleton<DailyMissionController>.I.currentMission.valueToReach - Singleton<DailyMissionController>.I.currentMission.currentValue, GameObjectTranslator.i18n(Singleton<ProductController>.I.productsFood.Find(x => x.id == Singleton<DailyMissionController>.I.currentMission.idFood).nameKey));
                this.foodMissionTypeContainer.GetComponent<Button>().interactable = true;
                this.foodMissionTypeContainer.GetComponent<CanvasGroup>().alpha = 1f;
            }
            // The food image loads in both branches, so it still shows after the mission is
            // accomplished.
            this.foodToEat.sprite = Resources.Load<Sprite>("Sprites/Shop/ProductObjects/ConsumableObjects/" + Singleton<ProductController>.I.productsFood.Find(x => x.id == Singleton<DailyMissionController>.I.currentMission.idFood).imageName);
        }
        else
        if (Singleton<DailyMissionController>.I.currentMission.type == DAILY_MISSION_TYPE.MINIGAME_GAMES_PLAYED)
        {
            this.foodMissionTypeContainer.SetActive(false);
            this.minigameMissionTypeContainer.SetActive(true);
            if (Singleton<DailyMissionController>.I.IsCurrentMissionAccomplished())
            {
                this.minigameMissionTypeContainer.GetComponent<Button>().interactable = false;
                this.minigameMissionTypeContainer.GetComponent<CanvasGroup>().alpha = 0.5f;
                this.minigameTitle.text = GameObjectTranslator.i18n("DailyMission.MissionAccomplished");
            }
            else
            {
                // As with food, it passes the number of games still to play (target minus current)
                // and the translated name of the minigame matching idMinigame.
                this.minigameTitle.text = string.Format(GameObjectTranslator.i18n("DailyMission.GamesPlayedType.Title"), Singleton<DailyMissionController>.I.currentMission.valueToReach - Singleton<DailyMissionController>.I.currentMission.currentValue, GameObjectTranslator.i18n(Singleton<MinigameDataController>.I.minigames.Find(x => x.id == Singleton<DailyMissionController>.I.currentMission.idMinigame).nameKey));
                this.minigameMissionTypeContainer.GetComponent<Button>().interactable = true;
                this.minigameMissionTypeContainer.GetComponent<CanvasGroup>().alpha = 1f;
            }
            this.minigameIcon.sprite = Resources.Load<Sprite>("Sprites/MiniGames/Icons/" + Singleton<MinigameDataController>.I.minigames.Find(x => x.id == Singleton<DailyMissionController>.I.currentMission.idMinigame).imageName);
        }
        else
        if (Singleton<DailyMissionController>.I.currentMission.type == DAILY_MISSION_TYPE.MINIGAME_SCORE_ACHIEVEMENT)
        {
            this.foodMissionTypeContainer.SetActive(false);
            this.minigameMissionTypeContainer.SetActive(true);
            if (Singleton<DailyMissionController>.I.IsCurrentMissionAccomplished())
            {
                this.minigameMissionTypeContainer.GetComponent<Button>().interactable = false;
                this.minigameTitle.text = GameObjectTranslator.i18n("DailyMission.MissionAccomplished");
                this.minigameMissionTypeContainer.GetComponent<CanvasGroup>().alpha = 0.5f;
            }
            else
            {
                // Score missions pass the target score itself, not a remainder, because the score
                // is not accumulated toward it here.
                this.minigameTitle.text = string.Format(GameObjectTranslator.i18n("DailyMission.MinigameScoreType.Title"), Singleton<DailyMissionController>.I.currentMission.valueToReach, GameObjectTranslator.i18n(Singleton<MinigameDataController>.I.minigames.Find(x => x.id == Singleton<DailyMissionController>.I.currentMission.idMinigame).nameKey));
                this.minigameMissionTypeContainer.GetComponent<Button>().interactable = true;
                this.minigameMissionTypeContainer.GetComponent<CanvasGroup>().alpha = 1f;
            }
            this.minigameIcon.sprite = Resources.Load<Sprite>("Sprites/MiniGames/Icons/" + Singleton<MinigameDataController>.I.minigames.Find(x => x.id == Singleton<DailyMissionController>.I.currentMission.idMinigame).imageName);
        }
    }

    /// <summary>
    /// Days 1 and 2 grant Price(0, 5) and Price(0, 10). Days 3 to 5 grant sticker packs: two of
    /// pack id 1, then one each of packs 2 and 3. Any other day shows no popup but is still marked
    /// claimed.
    /// </summary>
    public void CollectReward()
    {
        if (Singleton<DailyMissionController>.I.day == 1)
        {
            PopupRewardController.CreateWithReward(new Price(0, 5), TRANSACTION_TYPE.DAILY_MISSION_REWARD, GameObjectTranslator.i18n("DailyMission.RewardTitle"), null, false);
        }
        else
        if (Singleton<DailyMissionController>.I.day == 2)
        {
            PopupRewardController.CreateWithReward(new Price(0, 10), TRANSACTION_TYPE.DAILY_MISSION_REWARD, GameObjectTranslator.i18n("DailyMission.RewardTitle"), null, false);
        }
        else
        if (Singleton<DailyMissionController>.I.day == 3)
        {
            PopupStickersPackRewardController.CreateWithReward(Singleton<ProductController>.I.productsStickersPacks.Find(x => x.id == 1), 2, GameObjectTranslator.i18n("DailyMission.RewardTitle"), null);
        }
        else
        if (Singleton<DailyMissionController>.I.day == 4)
        {
            PopupStickersPackRewardController.CreateWithReward(Singleton<ProductController>.I.productsStickersPacks.Find(x => x.id == 2), 1, GameObjectTranslator.i18n("DailyMission.RewardTitle"), null);
        }
        else
        if (Singleton<DailyMissionController>.I.day == 5)
        {
            PopupStickersPackRewardController.CreateWithReward(Singleton<ProductController>.I.productsStickersPacks.Find(x => x.id == 3), 1, GameObjectTranslator.i18n("DailyMission.RewardTitle"), null);
        }
        // The status is set for every day, and Load then redraws at once. Without this, the card
        // would keep showing its claim button until the next timed refresh.
        Singleton<DailyMissionController>.I.currentMission.status = DAILY_MISSION_STATUS.CLAIMED;

        Load();
    }

    public void OpenMinigame()
    {
        Singleton<SceneLoader>.I.Load("MinigamesScene", null, true, false, null);
    }

    public void OpenFoodShop()
    {
        Singleton<SceneLoader>.I.Load("FoodShopScene", null, true, false, null);
    }

    /// <summary>
    /// Returning from this screen always loads MainScene, using argument values that differ from
    /// the forward scene loads above.
    /// </summary>
    public override void GoBack()
    {
        Singleton<SceneLoader>.I.Load("MainScene", null, false, true, null);
    }
}
