/*
 * Runs the main room scene: it shows one room at a time, toggles the character's sleep, hosts the
 * decoration edit mode and drives the first-play tutorial. The shared state is the player's
 * current room in PlayerController: GoToRoom writes it, and GetCurrentRoom reads it back to find
 * the matching RoomController. Stepping through rooms wraps round at either end. The tutorial is a
 * chain in which NextStep stores a step in GC and calls TutorialNextStep. That method acts on the
 * stored step and then advances at once, waits for a speech-bubble click, or waits for a player
 * action such as reaching the kitchen.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainSceneController : GenericSceneController {

    public List<RoomController> rooms;
    public CharacterController character;
    public DirtController dirtController;
    public Image repairIndicador;
    public GameObject editModeContainer;
    public GameObject[] elementsToHideInTutorial;

    /// <summary>
    /// While set, room changes and light switching are blocked, and GoBack leaves edit mode.
    /// </summary>
    private bool isInEditMode = false;
    /// <summary>
    /// Kept from the moment the popup opens until its callback, so OnItemRepaired equips the same
    /// item that was shown.
    /// </summary>
    private DecorationObject repairDecoration;

    void Start() {
        repairIndicador.gameObject.SetActive(false);
        editModeContainer.SetActive(false);
        // Activates only the saved room and draws its decorations and dirt.
        GoToRoom(PlayerController.I.status.currentRoom);

        // Runs whatever tutorial step is current when the scene starts, with the listed elements
        // hidden until the tutorial finishes.
        if (TUT.IsActive()) {
            foreach (GameObject e in elementsToHideInTutorial) e.SetActive(false);
            TutorialNextStep();
        }
    }

    public override void GoBack() {
        // Outside edit mode, back does nothing here.
        if (isInEditMode) ExitEditMode();
    }

    public RoomController GetCurrentRoom() {
        // Gives null when no RoomController has the current room; the callers in this class use
        // the result directly.
        return rooms.Find(x => x.room == PlayerController.I.status.currentRoom);
    }

    public void NextRoom() {
        ChangeRoom(1);
    }

    public void PreviousRoom() {
        ChangeRoom(-1);
    }

    private void ChangeRoom(int direction) {
        // During the tutorial, room changes work only at STEP_002_FORCE_GO_TO_KITCHEN.
        if (isInEditMode || (TUT.IsActive() && TUT.Current() != GameController.TUTORIAL_STEP.STEP_002_FORCE_GO_TO_KITCHEN)) return;

        // Adding rooms.Count before the modulo wraps both ways. With 3 rooms and index 0, a step
        // of -1 gives (-1+3)%3 = 2, the last room. From index 2, a step of +1 gives 3%3 = 0.
        int index = rooms.IndexOf(GetCurrentRoom()) + direction;
        GoToRoom(rooms[(index + rooms.Count) % rooms.Count].room);
        // At STEP_002 this re-runs the step, which advances only once the kitchen is current.
        if (TUT.IsActive()) TutorialNextStep();
    }

    private void GoToRoom(ROOM room) {
        PlayerController.I.status.currentRoom = room;
        foreach (RoomController r in rooms) r.gameObject.SetActive(r.room == room);
        GetCurrentRoom().LoadRoomWithDecoration();
        dirtController.Load();
    }

    public void SwitchLight() {
        if (isInEditMode || TUT.IsActive()) return;

        // Only the sleep branch redraws the room. The redraw sets lightsOff from isSleeping, so it
        // has to run after GoSleep.
        if (PlayerController.I.status.isSleeping) {
            character.WakeUp(true);
        } else {
            character.GoSleep();
            GetCurrentRoom().LoadRoomWithDecoration();
        }
    }

    public void SetRoomInEditMode() {
        isInEditMode = true;
        // The character is hidden for as long as edit mode lasts.
        character.gameObject.SetActive(false);
        editModeContainer.SetActive(true);

        // Uses Current rather than IsActive: only at STEP_009_MIMITOS_SAYS_A does entering edit
        // mode open the repair popup at once.
        if (TUT.Current() == GameController.TUTORIAL_STEP.STEP_009_MIMITOS_SAYS_A) OpenRepairPopup();
    }

    public void ExitEditMode() {
        isInEditMode = false;
        character.gameObject.SetActive(true);
        editModeContainer.SetActive(false);
        // Puts the equipped decorations back over any slots that selector previews changed.
        GetCurrentRoom().LoadRoomWithDecoration();
    }

    private void OpenRepairPopup() {
        // Picks the cheapest non-default kitchen decoration of type Refrigerator by
        // price.GetValue(). First throws if there is none.
        repairDecoration = ProductController.I.productsDecoration
            .Where(x => x.locationRoom == ROOM.KITCHEN.ToString() && x.type == "Refrigerator" && !x.byDefault)
            .OrderBy(x => x.price.GetValue()).First();

        GameObject popup = Instantiate(Resources.Load("Prefabs/PopupRepairDecoration")) as GameObject;
        // worldPositionStays false keeps the prefab's local layout under the canvas, which is
        // found by name.
        popup.transform.SetParent(GameObject.Find("ForcedModalCanvas").transform, false);
        popup.GetComponent<PopupRepairDecorationController>().LoadWithProduct(repairDecoration, OnItemRepaired);
    }

    private void OnItemRepaired() {
        // Equips the decoration chosen when the popup opened, closes edit mode, and moves to
        // STEP_010 for the closing line.
        PlayerController.I.boughtDecoration.Find(x => x.id == repairDecoration.id).Equip();
        ExitEditMode();
        NextStep(GameController.TUTORIAL_STEP.STEP_010_ITEM_REPAIRED);
    }

    public void TutorialNextStep() {
        // Steps with no case, such as STEP_005_FOOD_SHOP and STEP_008_EAT, change nothing here.
        // They stay current until currentTutorialStep is set again.
        switch (TUT.Current()) {
            case GameController.TUTORIAL_STEP.STEP_000_INITIAL:
                PlayerController.I.status.Hunger = 0;
                GoToRoom(ROOM.DINNINGROOM);
                NextStep(GameController.TUTORIAL_STEP.STEP_001_FIRST_WORDS_A);
                break;
            case GameController.TUTORIAL_STEP.STEP_001_FIRST_WORDS_A:
                Say("Tutorial.001", GameController.TUTORIAL_STEP.STEP_001_FIRST_WORDS_B);
                break;
            case GameController.TUTORIAL_STEP.STEP_001_FIRST_WORDS_B:
                Say("Tutorial.002", GameController.TUTORIAL_STEP.STEP_001_FIRST_WORDS_C);
                break;
            case GameController.TUTORIAL_STEP.STEP_001_FIRST_WORDS_C:
                Say("Tutorial.003", GameController.TUTORIAL_STEP.STEP_002_FORCE_GO_TO_KITCHEN);
                break;
            case GameController.TUTORIAL_STEP.STEP_002_FORCE_GO_TO_KITCHEN:
                // Reached from Start and after each room change. It does nothing until the kitchen
                // is the current room.
                if (PlayerController.I.status.currentRoom == ROOM.KITCHEN) NextStep(GameController.TUTORIAL_STEP.STEP_003_MIMITOS_SAYS_A);
                break;
            case GameController.TUTORIAL_STEP.STEP_003_MIMITOS_SAYS_A:
                Say("Tutorial.004", GameController.TUTORIAL_STEP.STEP_003_MIMITOS_SAYS_B);
                break;
            case GameController.TUTORIAL_STEP.STEP_003_MIMITOS_SAYS_B:
                Say("Tutorial.005", GameController.TUTORIAL_STEP.STEP_004_FORCE_GO_TO_SHOP);
                break;
            case GameController.TUTORIAL_STEP.STEP_004_FORCE_GO_TO_SHOP:
                NextStep(GameController.TUTORIAL_STEP.STEP_005_FOOD_SHOP);
                break;
            case GameController.TUTORIAL_STEP.STEP_007_RETURN_TO_KITCHEN:
                GoToRoom(ROOM.KITCHEN);
                NextStep(GameController.TUTORIAL_STEP.STEP_007_MIMITOS_SAYS);
                break;
            case GameController.TUTORIAL_STEP.STEP_007_MIMITOS_SAYS:
                Say("Tutorial.008", GameController.TUTORIAL_STEP.STEP_008_EAT);
                break;
            case GameController.TUTORIAL_STEP.STEP_009_MIMITOS_SAYS_A:
                // This bubble does not advance the step; it only shows the repair indicator. The
                // tutorial goes on through SetRoomInEditMode and OnItemRepaired.
                Say("Tutorial.009", () => repairIndicador.gameObject.SetActive(true));
                break;
            case GameController.TUTORIAL_STEP.STEP_010_ITEM_REPAIRED:
                Say("Tutorial.010", GameController.TUTORIAL_STEP.STEP_099_FINISHED);
                break;
            case GameController.TUTORIAL_STEP.STEP_099_FINISHED:
                // Setting NONE ends the tutorial for good; STEP_099 already counts as inactive for
                // TUT.IsActive.
                GC.I().currentTutorialStep = GameController.TUTORIAL_STEP.NONE;
                foreach (GameObject e in elementsToHideInTutorial) e.SetActive(true);
                GC.I().Save();
                break;
        }
        // Character taps are allowed only outside the tutorial or at STEP_008_EAT. This runs after
        // every nested step call, so it follows the last step reached.
        character.interactable = !TUT.IsActive() || TUT.Current() == GameController.TUTORIAL_STEP.STEP_008_EAT;
    }

    /// <summary>
    /// Storing a step and then handling it at once lets one call run several steps. For example,
    /// STEP_000 moves to the dining room, then STEP_001_FIRST_WORDS_A schedules the first bubble.
    /// </summary>
    private void NextStep(GameController.TUTORIAL_STEP step) {
        GC.I().currentTutorialStep = step;
        TutorialNextStep();
    }

    private void Say(string key, GameController.TUTORIAL_STEP nextStep) {
        // A click on the bubble advances to nextStep.
        Say(key, () => NextStep(nextStep));
    }

    private void Say(string key, UnityAction onClick) {
        // Waits 0.3 s before showing the bubble; the trailing true makes the delay ignore
        // Time.timeScale.
        DOVirtual.DelayedCall(0.3f, delegate () {
            // Any {0} in the translated text is replaced by the player's nick.
            SpeechBubbleController.CreateSpeechBubble(string.Format(GameObjectTranslator.i18n(key), PlayerController.I.Nick), new Vector2(-230, -170), onClick, true);
        }, true);
    }
}
