/*
 * Drives the minigames menu. Start builds one icon per minigame from a hidden template, in order,
 * and an icon tap opens either the unlock-all offer, if locked, or the minigame panel in pregame
 * mode. The tapped minigame is kept in a static field. When the scene is loaded with
 * forceOpenMinigamePanel set to "true", the panel reopens on it in postgame mode. The trophies
 * label first shows the cached count, then a server call refreshes global and per-minigame
 * trophies. Only inside that call's callback is any global trophies prize fetched into pending
 * prizes, and OpenGlobalRankings shows such a prize before the ranking.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using EazyTools.SoundManager;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MinigamesSceneController : GenericSceneController
{
    public GameObject refMinigameIconObject;
    public GameObject minigamesContainer;
    public GameObject unlockAllMinigamesPanel;
    public UIPanelGlobalRanking UIPanelGlobalRanking;
    public UIPanelUnlockAllGames UIPanelUnlockAllMinigames;
    public UIPanelMinigame UIPanelMinigame;
    public Text trophiesLabel;
    public GameObject trophiesContainer;
    public GameObject unlockAllMinigamesButton;
    /// <summary>
    /// Static so it outlives a scene reload. It is written on each unlocked icon tap and read back
    /// in Start for the postgame view.
    /// </summary>
    public static MinigameObject currentMinigameObject;

    public void OpenGlobalRankings(){

        //check rewards
        if(Singleton<PlayerController>.I.pendingPrizes !=null && Singleton<PlayerController>.I.pendingPrizes.Count > 0){            
            // Only a prize of type GLOBAL_TROPHIES_PRIZE is handled here; other pending prize
            // types fall through to the ranking panel.
            PlayerController.PendingPrize pendingPrize = Singleton<PlayerController>.I.pendingPrizes.Find(x => x.type == "GLOBAL_TROPHIES_PRIZE");
            if (pendingPrize != null){
                Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIPopupPrizeShow);
                PopupGlobalTrophiesRewardController.Create(pendingPrize);
                // Returning here means this tap shows the prize popup and does not open the
                // ranking panel.
                return;
            }                        
        }
 
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        this.UIPanelGlobalRanking.OpenPanel();
    }

    public void OpenUnlockAllMinigamesOffer()
    {
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        // The callback hides the offer button and makes every icon controller in the scene
        // recompute its lock state.
        UIPanelUnlockAllMinigames.OpenPanel(()=>
        {
            unlockAllMinigamesButton.SetActive(false);
            MinigameIconObjectController[] minigameControllers = FindObjectsOfType<MinigameIconObjectController>();
            foreach(MinigameIconObjectController minigameController in minigameControllers)
            {
                minigameController.RefreshLockByLevel();
            }
        });
    }

    void Start()
    {
        UIPanelMinigame.ClosePanel();
        // Hides the template; LoadMinigames activates each clone explicitly, so the clones still
        // show.
        refMinigameIconObject.SetActive(false);
        LoadMinigames();
        if(Singleton<PlayerController>.I.allMinigamesUnlocked)
        {
            unlockAllMinigamesButton.SetActive(false);
        }
        
        // currentMinigameObject must have been set by an earlier icon tap before this load;
        // otherwise the panel receives null.
        if(Singleton<SceneLoader>.I.GetParam("forceOpenMinigamePanel") == "true")
        {
            UIPanelMinigame.LoadWithMinigame(MinigamesSceneController.currentMinigameObject, UIPanelMinigame.VIEW_MODE.POSTGAME);
        }

        //Trophies


        trophiesLabel.text = Singleton<PlayerController>.I.status.globalTrophies.ToString("#,##0");
        Debug.Log(Singleton<PlayerController>.I.status.globalTrophies.ToString("#,##0"));
       
        // The prize request is nested in this callback, so it only runs once the trophies response
        // has arrived and been applied.
        Singleton<ServerController>.I.GetTrophies((result) =>
        {
            JSONNode data = JSONNode.Parse(result);
            Singleton<PlayerController>.I.status.globalTrophies = data["globalTrophies"].AsInt;
            Debug.Log(Singleton<PlayerController>.I.status.globalTrophies+"pp");
            trophiesLabel.text = Singleton<PlayerController>.I.status.globalTrophies.ToString("#,##0");
            // Each server entry is matched to local status by idMinigame; entries with no matching
            // local id change nothing.
            foreach(JSONNode o in data["minigameTrophies"].AsArray) {
                    foreach (MinigameStatus minigameStatus in Singleton<PlayerController>.I.minigamesStatus)
                    {
                        if(o["idMinigame"].AsInt == minigameStatus.id){
                            minigameStatus.trophies = (int)o["trophies"];
                            Debug.Log(minigameStatus.id+" trophies: "+minigameStatus.trophies);
                        }
                    }
                    
            }
            Singleton<ServerController>.I.GetGlobalTrophiesPrize((resultData)=>{
                 // Reuses the outer data variable, replacing the trophies response.
                 data = JSONNode.Parse(resultData);
                 if(data != null){
                     // A prize whose id is already pending is skipped, so reopening the scene does
                     // not queue the same prize twice.
                     if(!Singleton<PlayerController>.I.pendingPrizes.Exists(x => x.id == data["id"].AsInt))
                     {
                        PlayerController.PendingPrize prize = new PlayerController.PendingPrize();
                        prize.id = data["id"].AsInt;
                        // The server's coinsPrize field is stored as diamondsPrize.
                        prize.diamondsPrize = data["coinsPrize"].AsInt;
                        prize.stickersPackId = data["stickersPackId"].AsInt;
                        prize.stickersPackAmount = data["stickersPackAmount"].AsInt;
                        prize.type = (string)data["type"];
                        Singleton<PlayerController>.I.pendingPrizes.Add(prize);                        
                     }
                }
            },null);
        },null);            
    }

    public void LoadMinigames()
    {
        // Sorts the shared list in place, so other readers of MinigameDataController.minigames
        // also see it in this order.
        Singleton<MinigameDataController>.I.minigames.Sort((a, b) => a.order.CompareTo(b.order));

		foreach(MinigameObject minigameObject in Singleton<MinigameDataController>.I.minigames) {
			GameObject go = Instantiate(refMinigameIconObject, Vector3.zero, Quaternion.identity);
            go.SetActive(true);
            // Passing false keeps the clone's local layout values relative to the container
            // instead of its world position.
            go.transform.SetParent(minigamesContainer.GetComponent<Transform>(), false);
            MinigameIconObjectController minigameIconController = go.GetComponent<MinigameIconObjectController>();
            minigameIconController.LoadMinigame(minigameObject, 
                minigame => {
                    // A null argument from the icon means the minigame is locked, so the unlock
                    // offer opens instead of the game panel.
                    if(minigame == null) {
                        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUILevelLock);
                        UIPanelUnlockAllMinigames.OpenPanel(()=>
                        {
                            unlockAllMinigamesButton.SetActive(false);

                        });
                    } else {
                        currentMinigameObject = minigame;
                        UIPanelMinigame.LoadWithMinigame(minigame, UIPanelMinigame.VIEW_MODE.PREGAME);
                    }
            });
        }
    }

    public void ShowTrophiesInfo()
    {
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        InfoTooltipLayerController.CreateI(trophiesContainer, GameObjectTranslator.i18n("Tooltip.TrophiesInfo"), null).Show(20f, true, 999f);
    }

    public override void GoBack()
    {
        // Goes to MainScene whatever panel is currently open.
        Singleton<SceneLoader>.I.Load("MainScene");
    }
}
