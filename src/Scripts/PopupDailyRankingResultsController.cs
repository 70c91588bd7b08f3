/*
 * Shows the player's daily minigame ranking results. Create loads the prefab, parents it under
 * ForcedModalCanvas, fills the list and opens the panel. LoadElements clones a hidden template row
 * for each result in MinigameDataController, ordered by position. It writes each row's score,
 * trophies, position and minigame icon. Hiding the panel tells ServerController to mark the
 * results as notified.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class PopupDailyRankingResultsController : GenericPanelController {
    public GameObject resultElement;
    public GameObject resultContainer;

    void Awake() {
        // The template row is kept hidden. Only its clones are shown.
        resultElement.SetActive(false);
    }
	
    public static PopupDailyRankingResultsController Create() {
        // Instantiate and name the popup prefab to avoid adding (copy clone) when instantiated
        var modalInstance = Instantiate(Resources.Load("Prefabs/PopupDailyRankingsResults")) as GameObject;
        // We keep a reference to the script for its methods
        PopupDailyRankingResultsController popupInstance = modalInstance.GetComponent<PopupDailyRankingResultsController>();
        popupInstance.name = "PopupDailyRankingResultsController";

        popupInstance.transform.SetParent(GameObject.Find("ForcedModalCanvas").GetComponent<Transform>(), false);
        // We ask the "instance" to open
        popupInstance.LoadElements();
        popupInstance.OpenPanel();
        return popupInstance;
    }

    public void LoadElements() {
        CleanListElements();
        // Results are sorted by ascending position, so first place is listed first.
        foreach(MinigameDataController.DailyRankingResult rankResult in MinigameDataController.I.dailyRankingResults.OrderBy(x => x.position)) {
            GameObject element = Instantiate(resultElement, Vector3.zero, Quaternion.identity);
            element.SetActive(true);
            element.transform.SetParent(resultContainer.GetComponent<Transform>(), false);
            // The "#,##0" format adds group separators and drops decimals, so 12345 shows as
            // "12,345" in an English culture.
            element.FindObject("LabelScoreValue").GetComponent<Text>().text = rankResult.dailyRecordScore.ToString("#,##0");
            // This marks the result as seen only in local data. The server is updated when the
            // panel is hidden.
            rankResult.notified = 1; // We set it seen
            element.FindObject("LabelTrophiesValue").GetComponent<Text>().text = "+" + rankResult.trophies.ToString("#,##0");
            element.FindObject("LabelPosition").GetComponent<Text>().text = rankResult.position + "º";
            // Each result's idMinigame must match a loaded minigame, because the Find result is
            // used directly to build the icon path under "Sprites/MiniGames/Icons/".
            element.FindObject("MinigameIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/"   + "MiniGames/Icons/" + MinigameDataController.I.minigames.Find(x => x.id == rankResult.idMinigame).imageName);
        }
    }

    public override void HidePanel() {
        base.HidePanel();
        // The server call happens after the base hide starts, so it runs however the panel is
        // dismissed through HidePanel.
        ServerController.I.SetMinigamesDailyRankingsResultsAsNotified();
    }

    public void CleanListElements() {
        resultElement.SetActive(false);
        foreach (Transform child in resultElement.transform) {
            // Only active children without a Text component are destroyed. Text children are
            // always kept.
            if(child.gameObject.activeInHierarchy && child.GetComponent<Text>() == null) {
                Destroy(child.gameObject);
            }
        }
    }
}
