/*
 * Keeps a UI badge in step with game state by recounting one chosen value five times a second and
 * showing or hiding the badge to match. Start runs UpdateBadge once, then schedules it to repeat.
 * Each run resets badgeCounter (except for CUSTOM), fills it from the source picked by valueType,
 * and then writes it to badgeText or hides the GameObject. The sources are the new-item lists
 * reached through GC.I(), the product catalogues in ProductController, pending prizes, daily
 * ranking results, the daily mission status, sticker packs and blog entries. Only CUSTOM badges
 * take their count from outside, through SetBadgeCounter.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NotificationBadgeController : MonoBehaviour
{
    /// <summary>
    /// Each member picks one case in UpdateBadge. Unity stores an enum field by its integer value,
    /// so renumbering a member changes which source a valueType already saved in a scene or prefab
    /// points to.
    /// </summary>
    public enum VALUE_TYPE
    {
        /// <summary>
        /// The only member that reaches the switch's default branch. Its count is whatever
        /// SetBadgeCounter or the Inspector last put in badgeCounter.
        /// </summary>
        CUSTOM = 1,
        NEW_MINIGAMES_BADGE = 2,
        NEW_CLOTHES_BADGE = 3,
        NEW_CLOTHES_GLASSES_BADGE = 4,
        NEW_CLOTHES_SKINS_BADGE = 5,
        NEW_CLOTHES_HATS_BADGE = 6,
        NEW_CLOTHES_JACKETS_BADGE = 7,
        NEW_CLOTHES_MISC_BADGE = 8,
        NEW_DECORATION_BADGE = 9,
        NEW_DECORATION_DINNINGROOM_FLOOR_BADGE = 10,
        NEW_DECORATION_DINNINGROOM_WALL_BADGE = 11,
        NEW_DECORATION_DINNINGROOM_CARPET_BADGE = 12,
        NEW_DECORATION_DINNINGROOM_TABLE_BADGE = 13,
        NEW_DECORATION_DINNINGROOM_SOFA_BADGE = 14,
        NEW_DECORATION_DINNINGROOM_TV_BADGE = 15,
        NEW_DECORATION_DINNINGROOM_DECO_BADGE = 16,
        NEW_DECORATION_DINNINGROOM_WINDOW_BADGE = 17,
        NEW_DECORATION_KITCHEN_FLOOR_BADGE = 18,
        NEW_DECORATION_KITCHEN_WALL_BADGE = 19,
        NEW_DECORATION_KITCHEN_REFRIGERATOR_BADGE = 20,
        NEW_DECORATION_KITCHEN_WINDOW_BADGE = 21,
        NEW_DECORATION_KITCHEN_TABLE_BADGE = 22,
        NEW_DECORATION_BATHROOM_FLOOR_BADGE = 23,
        NEW_DECORATION_BATHROOM_WALL_BADGE = 24,
        NEW_DECORATION_BATHROOM_CARPET_BADGE = 25,
        NEW_DECORATION_BATHROOM_BATH_BADGE = 26,
        NEW_DECORATION_BATHROOM_WC_BADGE = 27,
        NEW_DECORATION_BATHROOM_WINDOW_BADGE = 28,
        NEW_DECORATION_BEDROOM_FLOOR_BADGE = 29,
        NEW_DECORATION_BEDROOM_WALL_BADGE = 30,
        NEW_DECORATION_BEDROOM_NIGHTSTAND_BADGE = 31,
        NEW_DECORATION_BEDROOM_LAMP_BADGE = 32,
        NEW_DECORATION_BEDROOM_WINDOW_BADGE = 33,
        NEW_DECORATION_BEDROOM_QUILT_BADGE = 34,
        NEW_DECORATION_BEDROOM_BED_BADGE = 35,
        NEW_DECORATION_BEDROOM_DECO_BADGE = 36,
        NEW_FOOD_BADGE = 37,
        /// <summary>
        /// Shows the total quantity across all bought sticker packs, not the number of packs.
        /// </summary>
        STICKERS_PACKS_BADGE_COUNT = 38,
        AVAILABLE_DAILY_MISION_BADGE = 39,
        /// <summary>
        /// The four NEW_DECORATION_&lt;room&gt; members above count only that room's new
        /// decorations. The NEWS_FOR_&lt;room&gt; members add all new clothes as well, and the
        /// kitchen also adds new food.
        /// </summary>
        NEW_DECORATION_DINNINGROOM = 40,
        NEW_DECORATION_KITCHEN = 41,
        NEW_DECORATION_BEDROOM = 42,
        NEW_DECORATION_BATHROOM = 43,
        NEWS_FOR_KITCHEN = 44,
        NEWS_FOR_BEDROOM = 45,
        NEWS_FOR_DINNINGROOM = 46,
        NEWS_FOR_BATHROOM = 47,
        GLOBAL_RANKING_PENDING_PRIZE = 48,
        DAILY_RANKING_RESULT = 49,
        BLOG_PENDING_ENTRY = 50,
    }

    /// <summary>
    /// UpdateBadge reads this value when it decides what to display. 0 hides the badge, -1 shows
    /// "!", and any other value is shown as a number, including other negative values.
    /// </summary>
    public int badgeCounter = 0;
    /// <summary>
    /// Receives the number or "!" whenever the badge is visible. It must be assigned, or showing a
    /// nonzero count will fail.
    /// </summary>
    public Text badgeText;
    /// <summary>
    /// Chooses the data source. Changing it at runtime takes effect on the next scheduled
    /// UpdateBadge call.
    /// </summary>
    public VALUE_TYPE valueType;

    // Use this for initialization
    void Start()
    {
        // Runs once straight away so the badge is right on its first frame, instead of showing its
        // prefab state until the first repeat.
        UpdateBadge();
        // Repeats after 1 second and then every 0.2 seconds. The method is named by string, so
        // renaming UpdateBadge stops the polling without any compile error.
        InvokeRepeating("UpdateBadge", 1f, .2f);
    }

    /// <summary>
    /// Stores the value but does not redraw. The display changes on the next UpdateBadge call, up
    /// to 0.2 seconds later. For any valueType other than CUSTOM, that call overwrites the value
    /// right away.
    /// </summary>
    public void SetBadgeCounter(int value)
    {
        if (value != badgeCounter)
        {
            badgeCounter = value;
        }

    }
    void UpdateBadge()
    {
        // Starting from 0 lets the conditional cases (trophy prize, daily ranking, daily mission)
        // fall back to "hidden" when their condition fails. CUSTOM skips the reset so its
        // externally set value survives.
        if (valueType != VALUE_TYPE.CUSTOM) badgeCounter = 0;

        switch (valueType)
        {
            case VALUE_TYPE.NEW_MINIGAMES_BADGE:
                // New minigames count only while not everything is unlocked. Once all are
                // unlocked, only a pending trophy prize can make this badge show.
                if (!PlayerController.I.allMinigamesUnlocked)
                {
                    badgeCounter = GC.I().newMinigames.Count;
                }

                //EVENTS
                if (PlayerController.I.pendingPrizes != null)
                {
                    // Adds at most 1, however many GLOBAL_TROPHIES_PRIZE entries are pending. For
                    // example, 2 new minigames plus any such prize gives 3.
                    if (PlayerController.I.pendingPrizes.FindAll(x => x.type == "GLOBAL_TROPHIES_PRIZE").Count > 0)
                    {
                        badgeCounter++;
                    }
                }

                break;

            case VALUE_TYPE.GLOBAL_RANKING_PENDING_PRIZE:
                // A null prize list leaves the count at 0, and one or more matching prizes give 1.
                if (PlayerController.I.pendingPrizes != null)
                {
                    if (PlayerController.I.pendingPrizes.FindAll(x => x.type == "GLOBAL_TROPHIES_PRIZE").Count > 0)
                    {
                        badgeCounter = 1;
                    }
                }
                break;

            case VALUE_TYPE.DAILY_RANKING_RESULT:
                // Counts results whose notified flag is 0. For example, 3 results with two still
                // at 0 show "2". A null list or no unnotified results keeps the badge hidden.
                if (MinigameDataController.I.dailyRankingResults != null)
                {
                    if (MinigameDataController.I.dailyRankingResults.FindAll(x => x.notified == 0).Count > 0)
                    {
                        badgeCounter = MinigameDataController.I.dailyRankingResults.FindAll(x => x.notified == 0).Count;
                    }
                }
                break;

            case VALUE_TYPE.NEW_CLOTHES_BADGE:
                // Uses the raw size of the list, so duplicate entries count more than once. The
                // per-type cases below count distinct ids through Intersect.
                badgeCounter = GC.I().newClothes.Count;
                break;

            case VALUE_TYPE.NEW_DECORATION_BADGE:
                badgeCounter = GC.I().newDecorations.Count;
                break;

            case VALUE_TYPE.NEW_FOOD_BADGE:
                badgeCounter = GC.I().newFood.Count;
                break;

            case VALUE_TYPE.STICKERS_PACKS_BADGE_COUNT:
                // Sums currentQuantity over every bought pack. For example, packs holding 2 and 3
                // give 5, and an empty list gives 0.
                badgeCounter = PlayerController.I.boughtStickersPacks.Sum(x => x.currentQuantity);
                break;

            case VALUE_TYPE.AVAILABLE_DAILY_MISION_BADGE:
                // Shows 1 only while the current mission is PENDING_TO_CLAIM. Every other status
                // leaves the badge hidden.
                if (DailyMissionController.I.currentMission.status == DAILY_MISSION_STATUS.PENDING_TO_CLAIM)
                {
                    badgeCounter = 1;
                }

                break;

            // The decoration part keeps only catalogue ids whose locationRoom equals the ROOM name
            // and that also appear in newDecorations. Intersect counts each id once. New clothes
            // are added whatever their room.
            case VALUE_TYPE.NEWS_FOR_BATHROOM:
                //DECORATION
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BATHROOM.ToString()).Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                //CLOTHES
                badgeCounter += GC.I().newClothes.Count;
                break;

            case VALUE_TYPE.NEWS_FOR_BEDROOM:
                //DECORATION
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BEDROOM.ToString()).Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                //CLOTHES
                badgeCounter += GC.I().newClothes.Count;
                break;

            case VALUE_TYPE.NEWS_FOR_DINNINGROOM:
                //DECORATION
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.DINNINGROOM.ToString()).Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                //CLOTHES
                badgeCounter += GC.I().newClothes.Count;

                break;

            // The kitchen total also includes new food. For example, 2 kitchen decorations, 3
            // clothes and 1 food give 6.
            case VALUE_TYPE.NEWS_FOR_KITCHEN:
                //DECORATION
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.KITCHEN.ToString()).Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                //CLOTHES
                badgeCounter += GC.I().newClothes.Count;
                //food
                badgeCounter += GC.I().newFood.Count;

                break;

            // Matches only on room, so every new decoration type placed in the dining room is
            // counted. For example, catalogue ids {a, b, c} against new {b, c, x} give 2.
            case VALUE_TYPE.NEW_DECORATION_DINNINGROOM:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.DINNINGROOM.ToString()).Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_KITCHEN:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.KITCHEN.ToString()).Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BATHROOM:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BATHROOM.ToString()).Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BEDROOM:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BEDROOM.ToString()).Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            // Clothes are filtered by an exact, case-sensitive lowercase type string. The MISC
            // badge matches "others", so any item whose type matches none of these five strings is
            // counted by none of them.
            case VALUE_TYPE.NEW_CLOTHES_GLASSES_BADGE:
                badgeCounter = ProductController.I.productsClothes.FindAll(x => x.type == "glasses").Select(x => x.id).Intersect(GC.I().newClothes).ToList().Count;
                break;
            case VALUE_TYPE.NEW_CLOTHES_SKINS_BADGE:
                badgeCounter = ProductController.I.productsClothes.FindAll(x => x.type == "skins").Select(x => x.id).Intersect(GC.I().newClothes).ToList().Count;
                break;
            case VALUE_TYPE.NEW_CLOTHES_HATS_BADGE:
                badgeCounter = ProductController.I.productsClothes.FindAll(x => x.type == "hats").Select(x => x.id).Intersect(GC.I().newClothes).ToList().Count;
                break;
            case VALUE_TYPE.NEW_CLOTHES_JACKETS_BADGE:
                badgeCounter = ProductController.I.productsClothes.FindAll(x => x.type == "jackets").Select(x => x.id).Intersect(GC.I().newClothes).ToList().Count;
                break;
            case VALUE_TYPE.NEW_CLOTHES_MISC_BADGE:
                badgeCounter = ProductController.I.productsClothes.FindAll(x => x.type == "others").Select(x => x.id).Intersect(GC.I().newClothes).ToList().Count;
                break;

            // The per-slot decoration badges need both the room name and a capitalized type
            // string, such as "Bath" or "Tv", to match exactly. An item whose type is spelled
            // differently in the catalogue is never counted.
            case VALUE_TYPE.NEW_DECORATION_BATHROOM_BATH_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BATHROOM.ToString() && x.type == "Bath").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BATHROOM_CARPET_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BATHROOM.ToString() && x.type == "Carpet").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BATHROOM_FLOOR_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BATHROOM.ToString() && x.type == "Floor").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BATHROOM_WALL_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BATHROOM.ToString() && x.type == "Wall").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BATHROOM_WC_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BATHROOM.ToString() && x.type == "WC").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BATHROOM_WINDOW_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BATHROOM.ToString() && x.type == "Window").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BEDROOM_BED_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BEDROOM.ToString() && x.type == "Bed").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BEDROOM_WALL_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BEDROOM.ToString() && x.type == "Wall").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BEDROOM_FLOOR_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BEDROOM.ToString() && x.type == "Floor").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BEDROOM_WINDOW_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BEDROOM.ToString() && x.type == "Window").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BEDROOM_QUILT_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BEDROOM.ToString() && x.type == "Quilt").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BEDROOM_DECO_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BEDROOM.ToString() && x.type == "Deco").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BEDROOM_LAMP_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BEDROOM.ToString() && x.type == "Lamp").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_BEDROOM_NIGHTSTAND_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.BEDROOM.ToString() && x.type == "Nightstand").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;

            // Dining room slots follow the same pattern. Together these eight types cover only
            // items whose type is one of these strings, so the room-wide DINNINGROOM count can be
            // larger than their sum.
            case VALUE_TYPE.NEW_DECORATION_DINNINGROOM_CARPET_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.DINNINGROOM.ToString() && x.type == "Carpet").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_DINNINGROOM_DECO_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.DINNINGROOM.ToString() && x.type == "Deco").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_DINNINGROOM_FLOOR_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.DINNINGROOM.ToString() && x.type == "Floor").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_DINNINGROOM_SOFA_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.DINNINGROOM.ToString() && x.type == "Sofa").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_DINNINGROOM_TABLE_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.DINNINGROOM.ToString() && x.type == "Table").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_DINNINGROOM_TV_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.DINNINGROOM.ToString() && x.type == "Tv").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_DINNINGROOM_WALL_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.DINNINGROOM.ToString() && x.type == "Wall").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_DINNINGROOM_WINDOW_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.DINNINGROOM.ToString() && x.type == "Window").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;

            // The kitchen has five slot badges. Refrigerator appears only here.
            case VALUE_TYPE.NEW_DECORATION_KITCHEN_FLOOR_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.KITCHEN.ToString() && x.type == "Floor").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_KITCHEN_REFRIGERATOR_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.KITCHEN.ToString() && x.type == "Refrigerator").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_KITCHEN_TABLE_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.KITCHEN.ToString() && x.type == "Table").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_KITCHEN_WALL_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.KITCHEN.ToString() && x.type == "Wall").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;
            case VALUE_TYPE.NEW_DECORATION_KITCHEN_WINDOW_BADGE:
                badgeCounter = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ROOM.KITCHEN.ToString() && x.type == "Window").Select(x => x.id).Intersect(GC.I().newDecorations).ToList().Count;
                break;

            case VALUE_TYPE.BLOG_PENDING_ENTRY:
                // Compares the last read id with the highest entry id, since ordering by id and
                // taking the last gives the maximum. For example, last read 5 against entries up
                // to 7 shows 1, and last read 7 shows nothing.
                if (BlogController.I.entries != null && BlogController.I.entries.Count > 0)
                {
                    //get the last
                    badgeCounter = (GC.I().lastReadedBlogEntryId < BlogController.I.entries.OrderBy(x => x.id).LastOrDefault().id) ? 1 : 0;
                }
                else
                {
                    // A null or empty entry list hides the badge, rather than letting the maximum
                    // lookup run on nothing.
                    badgeCounter = 0;
                }

                break;
            // Reached by CUSTOM, since every other named member has its own case, and by any
            // stored number outside the enum. Such a number was reset to 0 above, so it stays
            // hidden.
            default:
                break;
        }


        if (badgeCounter == 0)
        {
            // Deactivates the GameObject this component is on, so the badge and its text disappear
            // together.
            gameObject.SetActive(false);
        }
        else if (badgeCounter == -1)
        {
            // -1 is the "something new, no number" marker. The shown cases never produce it, so it
            // can only come from a CUSTOM value.
            gameObject.SetActive(true);
            badgeText.text = "!";
        }
        else
        {
            gameObject.SetActive(true);
            // The count is drawn as plain text, so very large values are shown in full.
            badgeText.text = badgeCounter.ToString();
        }
    }
}
