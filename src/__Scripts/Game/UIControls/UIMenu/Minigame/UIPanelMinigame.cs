/*
 * Drives the panel shown before and after a minigame run. LoadWithMinigame fills the score, prize,
 * daily and global record, trophies and level bar from the player's stored status for one
 * minigame, and creates that status if it is missing. In pre-game mode it shows placeholders and
 * fetches the daily record from the server. After a run it shows the run's score and prize and
 * uploads the status; for a post-game run, the ad callback then grants experience and coins and
 * animates the bar. virtualTotalExp is a display counter that AddExpToMinigame advances and
 * UpdateExpBar reads on a repeating timer, and OpenMinigameScene spends 200 energy to load the
 * matching scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using SimpleJSON;
using Spine.Unity;
using UnityEngine.Events;
using EazyTools.SoundManager;

public class UIPanelMinigame : GenericPanelController
{
  /* Controlador para el marcador de puntos
    e información para abrir el rankings de los mejores jugadores */
  public enum VIEW_MODE {PREGAME, POSTGAME, AFTER_FORCE_UPLOAD_SCORE}

  public Text scoreResult, recordResult, overallRecord, prizeResult;
  public Image cashIcon, forceUploadScoreIcon, noInternetIcon;
  public Image minigameIcon;
  public Text minigameLevel;
  public Text rewardForLevel;
  public GameObject openDailyRankingsButton, uploadScoreButton;
  public Text minigameTrophies;
  public GenericPanelController popupMinigamesInfo;
  public GameObject x2Indicator;
  /// <summary>
  /// The player's stored status entry for the open minigame, set by LoadWithMinigame and read by
  /// the upload, experience and scene methods.
  /// </summary>
  [HideInInspector] public MinigameStatus minigameStatus;
  private int idMinigame;
  public VIEW_MODE viewMode;
  public ProgressBar progressBar;
  public Text giftPrize;

  /// <summary>
  /// Experience counter used only for display. It starts equal to minigameStatus.totalExp on load
  /// and is stepped up one unit at a time by AddExpToMinigame, while totalExp receives a gain all
  /// at once.
  /// </summary>
  private int virtualTotalExp;
  public UIPanelMinigameDailyRanking UIPanelMinigameDailyRanking;
  public UIPanelMinigameGlobalRanking UIPanelMinigameGlobalRanking;
  public PopupEnergyOptionsController popupEnergyOptions;
  public GameObject bumperPanel;

  /// <summary>
  /// Must run before the other actions because it sets idMinigame and minigameStatus.
  /// ForceUploadMinigameStatus calls it again with AFTER_FORCE_UPLOAD_SCORE, which takes the
  /// post-game branch (score shown, status uploaded) but skips the ad reward, since that runs only
  /// for POSTGAME.
  /// </summary>
  public void LoadWithMinigame(MinigameObject minigame, VIEW_MODE viewMode)
  {
    OpenPanel();
    /* Obtiendo los datos necesarios */
    SetTitle(GameObjectTranslator.i18n(minigame.nameKey));
    // Find yields null when the player has no entry for this minigame yet; that case is handled
    // below.
    minigameStatus = PlayerController.I.minigamesStatus.Find(x => x.id == minigame.id);
    idMinigame = minigame.id;
    this.viewMode = viewMode;
    // The icon name comes from the data controller's entry for the same id, not from the minigame
    // argument.
    minigameIcon.sprite = Resources.Load<Sprite>("Sprites/MiniGames/Icons/" +  MinigameDataController.I.minigames.Find(x => x.id == idMinigame).imageName);
    PlayerController.I.status.isPlaying = false;

    // A blank status is created and added to the player's list, so the rest of the method and
    // later uploads have an entry to work on.
    if(minigameStatus == null)
    {
      Debug.Log("minigamestatus == null");
      minigameStatus = new MinigameStatus();
      minigameStatus.id = minigame.id;
      PlayerController.I.minigamesStatus.Add(minigameStatus);
    }

    /* Cargando la vista con la información */

    Debug.Log("viewMode: " + viewMode);
    if(viewMode == VIEW_MODE.PREGAME || minigameStatus == null)
    {
      scoreResult.text = "-";
      prizeResult.text = "-";
      x2Indicator.SetActive(false);

      // Offline pre-game view: the upload button is shown but disabled and the no-internet icon
      // pulses. Killing its tweens first keeps repeated loads from stacking yoyo fades.
      if(Application.internetReachability == NetworkReachability.NotReachable)
      {
        recordResult.text = GameObjectTranslator.i18n("Network.DailyRecord.NoConnection");
        uploadScoreButton.SetActive(true);
        openDailyRankingsButton.SetActive(false);
        noInternetIcon.gameObject.SetActive(true);
        uploadScoreButton.GetComponent<Button>().interactable = false;
        DOTween.Kill(noInternetIcon);
        noInternetIcon.DOFade(0.7f, 0.7f).SetLoops(-1, LoopType.Yoyo);
        forceUploadScoreIcon.gameObject.SetActive(false);
      } 
      else
      {
        recordResult.text = "-";
        // The server returns the record as a string. It is shown with group separators (1234567
        // becomes "1,234,567" in an English culture) and stored as the status's dailyRecordScore.
        ServerController.I.GetDailyRecord(idMinigame, (record) => 
        {
          recordResult.text = int.Parse(record).ToString("#,##0");
          minigameStatus.dailyRecordScore = int.Parse(record);
        }, null);
        openDailyRankingsButton.SetActive(true);
        uploadScoreButton.SetActive(false);
      }
    } 
    else
    {
      // The bumper image is made opaque black to cover the view while it fills, and it fades out
      // further down.
      this.bumperPanel.GetComponent<Image>().color = new Color(0,0,0,1);
      scoreResult.text = minigameStatus.GetCurrentScore().ToString("#,##0");
      prizeResult.text = minigameStatus.GetPrizeForCurrentScore().Coins.ToString("#,##0");
      if(PlayerController.I.subscribed)
      {
        x2Indicator.SetActive(true);
      } 
      else
      {
        x2Indicator.SetActive(false);
      }
      
      // Offline post-game view: the upload button is enabled and the upload icon shown, so the
      // player can retry through ForceUploadMinigameStatus.
      if(Application.internetReachability == NetworkReachability.NotReachable)
      {
        recordResult.text = GameObjectTranslator.i18n("Network.DailyRecord.NoConnection");
        uploadScoreButton.SetActive(true);
        openDailyRankingsButton.SetActive(false);
        noInternetIcon.gameObject.SetActive(false);
        uploadScoreButton.GetComponent<Button>().interactable = true;
        forceUploadScoreIcon.gameObject.SetActive(true);
      } 
      else
      {
        recordResult.text = minigameStatus.dailyRecordScore.ToString("#,##0");
        openDailyRankingsButton.SetActive(true);
        uploadScoreButton.SetActive(false);
      }

      // Uploads on every non-pregame load, even offline; with no error callback, a failure leaves
      // the view unchanged.
      UploadMinigameStatus();
    }

    // Refreshes GameController's server time; errors are ignored.
    ServerController.I.GetServerTime((timeData) => 
    {
      JSONNode data = JSON.Parse(timeData);
      GameController.I.serverTime = data["serverTime"].AsInt;
    }, 
    (error) => 
    {
    });

    minigameTrophies.text = minigameStatus.trophies.ToString("#,##0");
    overallRecord.text = minigameStatus.globalRecordScore.ToString("#,##0");
    virtualTotalExp = minigameStatus.totalExp;
    int questionLevel = MinigameDataController.I.GetLevelForCustomExp(minigameStatus.totalExp);
    // The bar fraction is 1 minus the experience still missing for the next level divided by that
    // level's span. For example, with totalExpForLevel 500, expForLevel 200 and totalExp 420, the
    // fraction is 1 − 80/200 = 0.6.
    progressBar.percentage = 1f - ((float)(MinigameDataController.I.GetLevelData(questionLevel+1).totalExpForLevel - (minigameStatus.totalExp )) / (float)MinigameDataController.I.GetLevelData(questionLevel+1).expForLevel);
    this.bumperPanel.GetComponent<Image>().DOFade(0f, 0.25f);
    // Mostramos el inters
    if(viewMode == VIEW_MODE.POSTGAME && minigameStatus.GetCurrentScore() > 1)
    {
      AdsController.I.ShowIntersitial((result) => 
      {
        // totalExp rises now, but virtualTotalExp still holds the old value. The target fraction
        // uses the old value plus the gain: with the numbers above and a gain of 50, it is 1 −
        // (500−470)/200 = 0.85.
        minigameStatus.totalExp += minigameStatus.GetExpForCurrentScore();
        int expAmount = minigameStatus.GetExpForCurrentScore();
        questionLevel = MinigameDataController.I.GetLevelForCustomExp(virtualTotalExp);
        float toValue = 1f - ((float)(MinigameDataController.I.GetLevelData(questionLevel+1).totalExpForLevel - (virtualTotalExp + minigameStatus.GetExpForCurrentScore())) / (float)MinigameDataController.I.GetLevelData(questionLevel+1).expForLevel);
        
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(1f);
        mySequence.Append(
          DOTween.To(() => progressBar.percentage, x => progressBar.percentage = x, toValue, 1.3f)
          .SetEase(Ease.OutSine)
        );
        // After the tween, the bar is reset from the updated totalExp and its real level. This
        // matters when the gain crosses a threshold and the tweened target went past 1.
        mySequence.AppendCallback(() => 
        {
          questionLevel = MinigameDataController.I.GetLevelForCustomExp(minigameStatus.totalExp);
          progressBar.percentage = 1f - ((float)(MinigameDataController.I.GetLevelData(questionLevel+1).totalExpForLevel - (minigameStatus.totalExp )) / (float)MinigameDataController.I.GetLevelData(questionLevel+1).expForLevel);
        });

        // questionLevel still holds the pre-gain level here, because the sequence callback runs
        // later, so the level-up target is the next threshold above the old experience.
        AddExpToMinigame(expAmount, MinigameDataController.I.GetLevelData(questionLevel+1).totalExpForLevel); 
        CashTransactionsController.I.MakePossitiveTransaction(TRANSACTION_TYPE.MINIGAME_REWARD, minigameStatus.GetPrizeForCurrentScore());
      });
    }
    // Polls virtualTotalExp every 0.02 s so the level label follows the step-by-step experience
    // count.
    InvokeRepeating("UpdateExpBar", 0f, 0.02f);
  }

  /// <summary>
  /// Handler for the offline upload button. The icon spins while the upload runs; on success the
  /// panel reloads in AFTER_FORCE_UPLOAD_SCORE mode and shows the daily record, and on failure the
  /// no-connection text returns.
  /// </summary>
  public void ForceUploadMinigameStatus()
  {
    Singleton<SoundManager>.I.PlaySound(AudioController.I.sfxUIButtonClick);
    DOTween.Kill(forceUploadScoreIcon.transform);
    forceUploadScoreIcon.GetComponent<RectTransform>().DORotate(new Vector3(0,0,720), 1.4f, RotateMode.FastBeyond360).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Incremental);
    recordResult.text = GameObjectTranslator.i18n("Word.Uploading");
    UploadMinigameStatus(
      () => 
      {
        DOTween.Kill(forceUploadScoreIcon.transform);
        LoadWithMinigame(MinigameDataController.I.GetMinigamesById(idMinigame), VIEW_MODE.AFTER_FORCE_UPLOAD_SCORE);
        recordResult.text = minigameStatus.dailyRecordScore.ToString("#,##0");
      },
      () => 
      {
        DOTween.Kill(forceUploadScoreIcon.transform);
        recordResult.text = GameObjectTranslator.i18n("Network.DailyRecord.NoConnection");
      });
  }

  /// <summary>
  /// Sends the status to the server. If the response's currentIdDailyEvent differs from the stored
  /// one, a new daily event has started: the stored id is updated and the daily record is reset to
  /// the current score. Then the success callback runs and the game is saved.
  /// </summary>
  public void UploadMinigameStatus(UnityAction OnStatusUploadedCallback = null, UnityAction OnStatusUploadedErrorCallback = null)
  {
    ServerController.I.UpdateMinigameStatus(minigameStatus, (response) => 
    {
      JSONNode result = JSON.Parse(response);
      if(result["currentIdDailyEvent"].AsInt != GC.I().idDailyEvent)
      {
        GC.I().idDailyEvent = result["currentIdDailyEvent"].AsInt;
        minigameStatus.dailyRecordScore = minigameStatus.GetCurrentScore();               
      }

      if(OnStatusUploadedCallback != null)
      {
      OnStatusUploadedCallback.Invoke();
      }
      GameController.I.Save();

    },
    (error) => 
    {
      if(OnStatusUploadedErrorCallback != null)
      {OnStatusUploadedErrorCallback.Invoke();}
    });

    
  }

  /// <summary>
  /// Steps virtualTotalExp one unit per point of amount, so the level-up popup fires when the
  /// counter lands exactly on targetToLevelUp. For example, from 470 with amount 50 and target 500,
  /// it fires on the 30th step and reads the reward of the level computed for 500. Only that one
  /// target is checked, so a gain spanning two thresholds shows a single popup.
  /// </summary>
  private void AddExpToMinigame(int amount, long targetToLevelUp)
  {
    // Compruebo a qué nivel pertenece la experiencia total
    if(amount == 0){return;}
    do 
    {
      virtualTotalExp ++;
      amount --;

      int level2 = MinigameDataController.I.GetLevelForCustomExp(virtualTotalExp);

      // Si la experiencia total es igual a la experiencia total requerida para subir de nivel
      if(targetToLevelUp == virtualTotalExp)
      {
        // LEVEL UP!!!
        PopupRewardController.CreateWithReward(new Price(MinigameDataController.I.GetLevelData(level2).reward.GetValue(), 0), TRANSACTION_TYPE.MINIGAME_LEVEL_UP_REWARD, GameObjectTranslator.i18n("Reward.Title.LevelUp"));
      } 
    } while (amount > 0);
  }

  

  /// <summary>
  /// The level label uses virtualTotalExp's level, falling back to "1" when there is no status. The
  /// gift text shows the reward of the following level.
  /// </summary>
  private void UpdateExpBar()
  {
     // Mostrando información del nivel
    int level = MinigameDataController.I.GetLevelForCustomExp(virtualTotalExp);
    minigameLevel.text = string.Format(GameObjectTranslator.i18n("MinigamesScene.Level"), minigameStatus == null ? "1" : level.ToString());
    giftPrize.text = string.Format(GameObjectTranslator.i18n("MinigamesScene.Reward"), MinigameDataController.I.GetLevelData(level+1).reward.GetValue().ToString("#,##0"));
  }

  // Sobrescribiendo el método del PopupController para no sacar la cámara de la posición original
  public override void OnEnable()
  {
    // The panel is made fully visible and last among its siblings, so it draws on top, and it
    // registers as the current layer.
    base.gameObject.GetComponent<CanvasGroup>().alpha = 1;
    base.gameObject.transform.SetAsLastSibling();
    GenericPanelController.currentLayer = this;
  }

  public void ShowMinigamesInfo()
  {
    Singleton<SoundManager>.I.PlaySound(AudioController.I.sfxUIButtonClick);
    popupMinigamesInfo.OpenPanel();
  }

  public void ShowDailyRanking()
  {
    Singleton<SoundManager>.I.PlaySound(AudioController.I.sfxUIButtonClick);
    UIPanelMinigameDailyRanking.idMinigame = idMinigame;
    UIPanelMinigameDailyRanking.OpenPanel();
  }

  public void ShowGlobalRanking()
  {
    Singleton<SoundManager>.I.PlaySound(AudioController.I.sfxUIButtonClick);
    UIPanelMinigameGlobalRanking.idMinigame = idMinigame;
    UIPanelMinigameGlobalRanking.OpenPanel();
  }

  /// <summary>
  /// Requires at least 200 energy. When short, the energy popup opens, and if energy is restored
  /// this method calls itself again, which re-checks the threshold. Otherwise it resets the current
  /// score and fades the bumper to opaque before loading the scene.
  /// </summary>
  public void OpenMinigameScene()
  {
    if(PlayerController.I.status.Energy < 200)
    {
      popupEnergyOptions.OpenPanel((energyRestored) => 
      {
        if(energyRestored)
        {
          OpenMinigameScene();
        }
      });
      return;
    }
    minigameStatus.ResetCurrentScore();
    Singleton<SoundManager>.I.PlaySound(AudioController.I.sfxUIStartMinigame);
    // idMinigame is cast to the MINIGAME enum to pick the scene.
    bumperPanel.GetComponent<Image>().DOFade(1, 0.65f).OnComplete(() => {LoadMiniGameScene((MINIGAME)idMinigame);});
  }

  /// <summary>
  /// Marks the player as playing and deducts the 200 energy checked by OpenMinigameScene. The RUN
  /// and TRAIN scenes also switch the screen to landscape, and an id with no case loads nothing but
  /// still costs the energy.
  /// </summary>
  void LoadMiniGameScene(MINIGAME idMiniGameToLoad)
  {
    PlayerController.I.status.isPlaying = true;
    PlayerController.I.status.Energy -= 200;
    switch(idMiniGameToLoad)
    {
      case MINIGAME.PIANO:
        SceneLoader.I.Load("PianoMiniGameScene");
        break;
      case MINIGAME.RUN:
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        SceneLoader.I.Load("RunMiniGameScene");
        break;
      case MINIGAME.RACE:
        SceneLoader.I.Load("CarMiniGameScene");
        break;
      case MINIGAME.TRAIN:
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        SceneLoader.I.Load("TrainMiniGameScene");
        break;
      case MINIGAME.TREE:
        SceneLoader.I.Load("TreeMiniGameScene");
        break;
      case MINIGAME.BUBBLES:
        SceneLoader.I.Load("BubblesMiniGameScene");
        break;
      case MINIGAME.FIND:
        SceneLoader.I.Load("FindMiniGameScene");
        break;
      case MINIGAME.TRAFFIC:
        SceneLoader.I.Load("TrafficMiniGameScene");
        break;
      case MINIGAME.BASKET:
        SceneLoader.I.Load("BasketMiniGameScene");
        break;
    }
  }
}
