using UnityEngine;
using System;
using UnityEngine.UI;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using EasyMobile;
#if UNITY_IOS
using UnityEngine.iOS;
#endif
using Assets.SimpleAndroidNotifications;
using System.Diagnostics;


public class GameController : Singleton<GameController> {
	public static bool isLoading = false;
	public static bool isSaving = false;
    public double serverTime;
    public double localTime;
	public DateTime saveDate;
	public DateTime lastDate;

    public DateTime initialPackDateFrom;
    public DateTime initialPackDateTo;

    public int nextDailyRanking = 0;
    public int nextSubscriptionPrizes = 0;

    public int idDailyEvent;
	public bool appIsPaused = false;
	public LOG_TYPE remoteLogLevel;

	public enum TUTORIAL_STEP{
		NONE = 0, STEP_000_INITIAL = 1, STEP_001_FIRST_WORDS_A, STEP_001_FIRST_WORDS_B, STEP_001_FIRST_WORDS_C, STEP_002_FORCE_GO_TO_KITCHEN, STEP_003_MIMITOS_SAYS_A, STEP_003_MIMITOS_SAYS_B,
		STEP_004_FORCE_GO_TO_SHOP, STEP_005_FOOD_SHOP, STEP_006_MIMITOS_SAYS_A, STEP_006_MIMITOS_SAYS_B, STEP_006_MIMITOS_SAYS_C, STEP_007_RETURN_TO_KITCHEN, STEP_007_MIMITOS_SAYS,
		STEP_008_EAT, STEP_009_MIMITOS_SAYS_A, STEP_010_ITEM_REPAIRED, STEP_099_FINISHED
	}

	public bool introViewed = false;
	public bool firstLoad = false;
	public bool subscriptionInfoAdvertised = false;
	public bool purchasesChecked = false;
	public bool purchasesRestored = false;
	public string imageBannerNewsURL = null;
	public bool bannerUpdateAdvertised = false;
	public int minTimeBetweenAds = 30;
	public int careCount;
	public double elapsedTimeSinceLastSession = 0f;
	public string temporalNick = "";
	public int lastReadedBlogEntryId = 0;
	public bool versionRated;
	public TUTORIAL_STEP currentTutorialStep;
	public bool askForPushIOS;
	public string dateTimeBannerAdvertised = string.Empty;

	public List<int> newMinigames = new List<int> ();
	public List<int> newClothes = new List<int> ();
	public List<int> newDecorations = new List<int> ();
	public List<int> newFood = new List<int> ();
	public List<int> newFarms = new List<int> ();
	public List<int> newMonsters = new List<int> ();
    public List<int> newStickers = new List<int>();

    public bool musicEnabled = true;
    public bool sfxEnabled = true;

    public static TUTORIAL_STEP GetCurrentTutorialStep(){
		return Singleton<GameController>.I.currentTutorialStep;
	}

    void Start()
    {
        ScheduleTick();
    }

    void ScheduleTick()
    {
        InvokeRepeating("Tick", 0.0f, 1.0f);
    }

    void Tick()
    {
        localTime = Util.LocalTime();

        if (serverTime > 0)
        {
            serverTime += 1;
        }
    }

	public void Save(){
		UnityEngine.Debug.Log ("Try To Save");
		if (isSaving)
			return;
		if (currentTutorialStep != TUTORIAL_STEP.NONE)
			return;
		if (!GC.I ().purchasesChecked) {
			EasyMobile.InAppPurchasing.CheckPurchases ();
		}


		UnityEngine.Debug.Log ("Save");
		isSaving = true;
		Stopwatch stopWatch = Stopwatch.StartNew ();

		GamePersistController.SaveGameToDisk ();

		PlayerPrefs.SetInt("firstLoad", 0);
		Singleton<GameController>.I.firstLoad = false;
		PlayerPrefs.SetInt ("music", GC.I().musicEnabled ? 1 : 0);
		PlayerPrefs.SetInt ("sfx", GC.I().sfxEnabled ? 1 : 0);
		PlayerPrefs.SetInt("currentTutorialStep", GC.I().currentTutorialStep == TUTORIAL_STEP.NONE ? 0 : 1);
		PlayerPrefs.SetInt ("versionRated", GC.I ().versionRated ? 1 : 0);
		PlayerPrefs.SetInt ("askForPushIOS", GC.I ().askForPushIOS ? 1 : 0);
		PlayerPrefs.SetInt ("introViewed", GC.I ().introViewed ? 1 : 0);
		PlayerPrefs.SetInt ("purchasesChecked", GC.I ().purchasesChecked ? 1 : 0);
		PlayerPrefs.SetInt ("purchasesRestored", GC.I ().purchasesRestored ? 1 : 0);
		PlayerPrefs.SetInt ("subscriptionInfoAdvertised", GC.I ().subscriptionInfoAdvertised ? 1 : 0);
		PlayerPrefs.SetInt ("bannerUpdateAdvertised", GC.I ().bannerUpdateAdvertised ? 1 : 0);

		PlayerPrefs.SetString ("bannerUpdateDatetimeAdvertised", GC.I().dateTimeBannerAdvertised != string.Empty ? GC.I().dateTimeBannerAdvertised : string.Empty);

		PlayerPrefs.SetString ("newFood", string.Join ("|", newFood.ConvertAll<string> (delegate (int i) {
			return i.ToString ();
		}).ToArray ()));
		PlayerPrefs.SetString ("newDecorations", string.Join ("|", newDecorations.ConvertAll<string> (delegate(int i) {
			return i.ToString ();
		}).ToArray ()));
		PlayerPrefs.SetString ("newClothes", string.Join ("|", newClothes.ConvertAll<string> (delegate(int i) {
			return i.ToString ();
		}).ToArray ()));
		PlayerPrefs.SetString ("newMinigames", string.Join ("|", newMinigames.ConvertAll<string> (delegate(int i) {
			return i.ToString ();
		}).ToArray ()));
		PlayerPrefs.SetString ("newFarms", string.Join ("|", newFarms.ConvertAll<string> (delegate(int i) {
			return i.ToString ();
		}).ToArray ()));
		PlayerPrefs.SetString ("newMonsters", string.Join ("|", newMonsters.ConvertAll<string> (delegate(int i) {
			return i.ToString ();
		}).ToArray ()));
		PlayerPrefs.SetInt ("lastReadedBlogEntryId", lastReadedBlogEntryId);
		PlayerPrefs.Save();
		isSaving = false;
		stopWatch.Stop ();
		UnityEngine.Debug.Log ("Elapsed time to Save Game:" + stopWatch.ElapsedMilliseconds);
	}

	public void Load(){
		if (isLoading)
			return;
		isLoading = true;
		GamePersistController.LoadGameFromDisk();

		if(!PlayerPrefs.HasKey("firstLoad")){
			Singleton<GameController>.I.firstLoad = true;
			GC.I ().musicEnabled = true;
			GC.I().sfxEnabled = true;
			GC.I().versionRated = false;
			GC.I().askForPushIOS = false;
			GC.I().introViewed = false;
			GC.I().purchasesChecked = false;
			GC.I().purchasesRestored = false;
		}else{
			GC.I().musicEnabled = PlayerPrefs.GetInt("music") == 1 ? true : false;
			GC.I().sfxEnabled = PlayerPrefs.GetInt("sfx") == 1 ? true : false;
			GC.I().versionRated = PlayerPrefs.GetInt("versionRated") == 1 ? true : false;
			GC.I().askForPushIOS = PlayerPrefs.GetInt("askForPushIOS") == 1 ? true : false;
			GC.I().introViewed = PlayerPrefs.GetInt("introViewed") == 1 ? true : false;
			GC.I().purchasesChecked = PlayerPrefs.GetInt("purchasesChecked") == 1 ? true : false;
			GC.I().purchasesRestored = PlayerPrefs.GetInt("purchasesRestored") == 1 ? true : false;
			GC.I().subscriptionInfoAdvertised = PlayerPrefs.GetInt("subscriptionInfoAdvertised") == 1 ? true : false;
			GC.I().bannerUpdateAdvertised = PlayerPrefs.GetInt("bannerUpdateAdvertised") == 1 ? true : false;
			GC.I().dateTimeBannerAdvertised = PlayerPrefs.GetString("bannerUpdateDatetimeAdvertised") != string.Empty ? PlayerPrefs.GetString("bannerUpdateDatetimeAdvertised") : string.Empty;
		}

		GC.I ().currentTutorialStep = PlayerPrefs.GetInt ("currentTutorialStep") == 0 ? TUTORIAL_STEP.NONE : TUTORIAL_STEP.STEP_000_INITIAL; 
		string newFoodString = PlayerPrefs.GetString ("newFood");
		if (newFoodString != string.Empty) {
			GC.I ().newFood = PlayerPrefs.GetString ("newFood").Split (new char [] {'|'}).ToList().ConvertAll<int>(int.Parse);
		}
		string newDecorationString = PlayerPrefs.GetString("newDecorations");
		if (newDecorationString != string.Empty) {
			GC.I ().newDecorations = PlayerPrefs.GetString ("newDecorations").Split (new char [] {'|'}).ToList().ConvertAll<int>(int.Parse);
		}
		string newFarmString = PlayerPrefs.GetString("newFarms");
		if (newFarmString != string.Empty) {
			GC.I ().newFarms = PlayerPrefs.GetString ("newFarms").Split (new char [] {'|'}).ToList().ConvertAll<int>(int.Parse);
		}
		string newMonsterString = PlayerPrefs.GetString("newMonsters");
		if (newMonsterString != string.Empty) {
			GC.I ().newMonsters = PlayerPrefs.GetString ("newMonsters").Split (new char [] {'|'}).ToList().ConvertAll<int>(int.Parse);
		}
		string newClothesString = PlayerPrefs.GetString("newClothes");
		if (newClothesString != string.Empty) {
			GC.I ().newClothes = PlayerPrefs.GetString ("newClothes").Split (new char [] {'|'}).ToList().ConvertAll<int>(int.Parse);
		}
		string newMinigamesString = PlayerPrefs.GetString("newMinigames");
		if (newMinigamesString != string.Empty) {
			GC.I ().newMinigames = PlayerPrefs.GetString ("newMinigames").Split (new char [] {'|'}).ToList().ConvertAll<int>(int.Parse);
		}
		int readedMessagesCookie = PlayerPrefs.GetInt ("lastReadedBlogEntryId");
		if (readedMessagesCookie != 0) {
			GC.I ().lastReadedBlogEntryId = readedMessagesCookie;
		}
			
		isLoading = false;
	}

	public void MarkAllElementsAsExported(){
		//CashTransactions
		foreach (CashTransaction cashTransaction in Singleton<PlayerController>.I.cashTransactions.FindAll(delegate(CashTransaction x) {return !x.exportedToServer; })) {
			cashTransaction.exportedToServer = true;
		}
		//BoughtDiamonds
		foreach (BoughtDiamondsObject boughtDiamond in Singleton<PlayerController>.I.boughtDiamonds.FindAll(delegate(BoughtDiamondsObject x) {return !x.exportedToServer; })) {
			boughtDiamond.exportedToServer = true;
		}
		//BoughtIAPData
		foreach (BoughtIAPObject boughtIAP in Singleton<PlayerController>.I.boughtIAP.FindAll(delegate(BoughtIAPObject x) {return !x.exportedToServer; })) {
			boughtIAP.exportedToServer = true;
		}
		//BoughtStickersPacks
		foreach (BoughtStickersPackObject boughtStickersPack in Singleton<PlayerController>.I.boughtStickersPacks.FindAll(delegate(BoughtStickersPackObject x) {return !x.exportedToServer; })) {
			boughtStickersPack.exportedToServer = true;
		}
		//BoughtClothes
		foreach (BoughtClothesObject boughtCloth in Singleton<PlayerController>.I.boughtClothes.FindAll(delegate(BoughtClothesObject x) {return !x.exportedToServer; })) {
			boughtCloth.exportedToServer = true;
		}
		//BoughtDecorations
		foreach (BoughtDecorationObject boughtDecoration in Singleton<PlayerController>.I.boughtDecoration.FindAll(delegate(BoughtDecorationObject x) {return !x.exportedToServer; })) {
			boughtDecoration.exportedToServer = true;
		}
		//BoughtFarms
		foreach (BoughtFarmObject boughtFarm in Singleton<PlayerController>.I.boughtFarm.FindAll(delegate(BoughtFarmObject x) {return !x.exportedToServer; })) {
			boughtFarm.exportedToServer = true;
		}
		//BoughtFood
		foreach (BoughtFoodObject boughtFood in Singleton<PlayerController>.I.boughtFood.FindAll(delegate(BoughtFoodObject x) {return !x.exportedToServer; })) {
			boughtFood.exportedToServer = true;
		}
		//BoughtPotions
		foreach (BoughtPotionObject boughtPotion in Singleton<PlayerController>.I.boughtPotions.FindAll(delegate(BoughtPotionObject x) {return !x.exportedToServer; })) {
			boughtPotion.exportedToServer = true;
		}
	}

	void OnApplicationPause(){
        if (Singleton<PlayerController>.I.id != 0){
			Singleton<GameController>.I.Save ();
		}
	}

	void OnApplicationFocus(bool hasFocus){
		NotificationManager.CancelAllDisplayed();
		NotificationManager.CancelAll ();
		appIsPaused = !hasFocus;

		if (appIsPaused) {
			lastDate = System.DateTime.Now;
			ScheduleLocalNotifications ();
			EazyTools.SoundManager.SoundManager.PauseAll();
		}else{
			if(Singleton<PlayerController>.I.id > 0){
				EazyTools.SoundManager.SoundManager.ResumeAll();
				UnityEngine.Debug.Log("Elapsed Time from Focus:" + lastDate.ToString());
				double elapsedSeconds = (System.DateTime.Now - lastDate).TotalSeconds;
				UnityEngine.Debug.Log("ES:" + elapsedSeconds.ToString());
				if(elapsedSeconds > 1314000d){
					lastDate = System.DateTime.Now;
				}
				Singleton<LifeCycleController>.I.ForwardFromSaveDate(lastDate, false);	
			}
		}
	}

	void OnApplicationPause(bool pauseStatus){
		NotificationManager.CancelAllDisplayed();
		NotificationManager.CancelAll ();
		appIsPaused = pauseStatus;

		if (appIsPaused) {
			lastDate = System.DateTime.Now;
			ScheduleLocalNotifications ();
			EazyTools.SoundManager.SoundManager.PauseAll();
		}else{
			if(Singleton<PlayerController>.I.id > 0){
				EazyTools.SoundManager.SoundManager.ResumeAll();
				UnityEngine.Debug.Log("Elapsed Time from Pause:" + lastDate.ToString());
				double elapsedSeconds = (System.DateTime.Now - lastDate).TotalSeconds;
				UnityEngine.Debug.Log("ES2:" + elapsedSeconds.ToString());
				if(elapsedSeconds > 1314000d){
					lastDate = System.DateTime.Now;
				}
				Singleton<LifeCycleController>.I.ForwardFromSaveDate(lastDate, false);	
			}
		}
	}
		
	void ScheduleLocalNotifications(){
		bool hungerMessageAdded = false;
		bool energyMessageAdded = false;
		if (Singleton<PlayerController>.I.id != 0) {
			if (Singleton<PlayerController>.I.status.isSick) {
				NotificationManager.SendWithAppIcon (GetNextLocalOptimTimeFromTimeSpan (TimeSpan.FromSeconds (300d)), 
					string.Format (GameObjectTranslator.i18n ("Notification.Sick.Title"), Singleton<PlayerController>.I.Nick), 
					string.Format (GameObjectTranslator.i18n ("Notification.Sick.Text"), Singleton<PlayerController>.I.Nick), 
					new Color (1f, 0f, 0f), NotificationIcon.Bell, false);
			} else {
				if (Singleton<PlayerController>.I.status.currentCharacterStatus == CHARACTER_STATUS.ANGRY) {
					NotificationManager.SendWithAppIcon (GetNextLocalOptimTimeFromTimeSpan (TimeSpan.FromSeconds (300d)), 
						string.Format (GameObjectTranslator.i18n ("Notification.Angry.Title"), Singleton<PlayerController>.I.Nick), 
						string.Format (GameObjectTranslator.i18n ("Notification.Angry.Text"), Singleton<PlayerController>.I.Nick), 
						new Color (1f, 0f, 0f), NotificationIcon.Clock, false);
				}
			}
			Singleton<LifeCycleController>.I.PrepareForSimulate ();
			double elapsedTimeInSeconds = 0;
			for (int i = 0; i < 259200f / Singleton<LifeCycleController>.I.lifeCycleWhereAppIsClosed; i++) {
				Singleton<LifeCycleController>.I.SimulateLifeCycleTick ();
				if (Singleton<PlayerController>.I.status.simulatedHunger <= 0 && !hungerMessageAdded) {
					hungerMessageAdded = true;
					NotificationManager.SendWithAppIcon (GetNextLocalOptimTimeFromTimeSpan (
						TimeSpan.FromSeconds (elapsedTimeInSeconds + 30)), 
						string.Format (GameObjectTranslator.i18n ("Notification.Hunger.Title"), Singleton<PlayerController>.I.Nick), 
						string.Format (GameObjectTranslator.i18n ("Notification.Hunger.Text"), Singleton<PlayerController>.I.Nick), 
						new Color (1f, 0f, 0f), NotificationIcon.Biohazard, false);
				}
				if (Singleton<PlayerController>.I.status.simulatedEnergy >= PlayerController.MAX_STATUS_VALUE && Singleton<PlayerController>.I.status.isSleeping && !energyMessageAdded) {
					energyMessageAdded = true;
					NotificationManager.SendWithAppIcon (GetNextLocalOptimTimeFromTimeSpan (
						TimeSpan.FromSeconds (elapsedTimeInSeconds + 30)), 
						string.Format (GameObjectTranslator.i18n ("Notification.Sleep.Title"), Singleton<PlayerController>.I.Nick), 
						string.Format (GameObjectTranslator.i18n ("Notification.Sleep.Text"), Singleton<PlayerController>.I.Nick), 
						new Color (1f, 0f, 0f), NotificationIcon.Cloud, false);
				}
				elapsedTimeInSeconds += Singleton<LifeCycleController>.I.lifeCycleWhereAppIsClosed;
				if (hungerMessageAdded && energyMessageAdded)
					break;
			}
		}
	}

	public TimeSpan GetNextLocalOptimTimeFromTimeSpan(TimeSpan seconds){
		for(int i=0;i<24;i++){
			DateTime dateTimeAtSeconds = DateTime.Now + seconds;
			if(DateTime.Compare((DateTime.Now + seconds), new DateTime(dateTimeAtSeconds.Year, dateTimeAtSeconds.Month, dateTimeAtSeconds.Day, 9, 0, 0)) < 0 ||
				DateTime.Compare((DateTime.Now + seconds), new DateTime(dateTimeAtSeconds.Year, dateTimeAtSeconds.Month, dateTimeAtSeconds.Day, 21, 0, 0)) > 0){
				seconds += TimeSpan.FromSeconds (3600d);
			} else {
				return seconds;
			}
		}
		return seconds;
	}

	private static void OnPushDataSendedToServer(string result){
		UnityEngine.Debug.Log ("Push Data registered on Server");
	}

	public void ManageSettings(JSONNode settings){
		minTimeBetweenAds = settings ["MIN_TIME_BETWEEN_ADS"].AsInt;
		nextDailyRanking = settings ["NEXT_DAILY_RANKINGS"].AsInt;
		nextSubscriptionPrizes = settings ["NEXT_SUBSCRIPTION_PRIZES"].AsInt;
	}
}
