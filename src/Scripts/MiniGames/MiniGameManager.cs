/*
 * Runs the shared state machine of a minigame scene. Awake resets time scale, finds the UI view
 * and the optional timer, fades the scene in and enters Tutorial; InitMiniGame moves to Playing.
 * EndMiniGame opens a continue popup whose callbacks lead to ContinueMiniGame (back to Playing) or
 * QuitMiniGame (Failed, which records mission progress, saves and returns to the minigame scene).
 * Pausing stores the current state in lastState and stops time; unpausing restores both.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using EazyTools.FeedbackVisualSystem;
using EazyTools.SoundManager;
using UnityEngine;

public class MiniGameManager : GenericSceneController
{
	private MiniGameState currentState;
	
	[HideInInspector]	
	public MiniGameUIView miniGameUIView;
	
	[HideInInspector]
	public TimerMiniGameController miniGameTimerController;
	
	/// <summary>
	/// State to resume after a pause; NotDefined means none was recorded, and UnpauseMiniGame then
	/// falls back to Playing.
	/// </summary>
	public MiniGameState lastState = MiniGameState.NotDefined;
	
	public int pointValue = 1;
	
	/// <summary>
	/// Guards CreatePausePopup so a request while already paused opens no second panel; only
	/// UnpauseMiniGame clears it.
	/// </summary>
	private bool isPaused = false;
	
	/// <summary>
	/// Floor for the timer on continue: with 5 here, 2 seconds left becomes 5, while 8 left stays
	/// 8.
	/// </summary>
	public float extraContinueTime;
	
	public float secondsSubstractLimitTime;
	
	private int attempts = 0;
	
	[HideInInspector]
	public MinigameStatus minigameStatus;

	protected override void Awake()
	{
		base.Awake();
		
		// Time scale is global and PauseMinigame sets it to 0, so it is restored before the
		// minigame starts.
		Time.timeScale = 1.0f;
		
		this.miniGameUIView = FindObjectOfType<MiniGameUIView>();
		
		this.miniGameTimerController = GetComponent<TimerMiniGameController>();

		this.miniGameUIView.GetMiniGameReady();

		this.SwitchState(MiniGameState.Tutorial);
		
		SoundManager.PlayMusic(Singleton<AudioController>.I.minigamesMusicBackground, 1.0f);
	}
	
	protected override void Update()
	{
		base.Update();
		switch (this.currentState)
		{
			case MiniGameState.NotStarted:
			{	
				break;
			}	
			case MiniGameState.Tutorial:
			{	
				break;
			}	
			case MiniGameState.Playing:
			{
				break;
			}	
			case MiniGameState.Failed:
			{
				break;
			}
			case MiniGameState.Paused:
			{	
				break;
			}
			case MiniGameState.Continue:
			{	
				break;
			}
		}
	}
	
	public override void GoBack() {
		this.CreatePausePopup();
	}
	
	/// <summary>
	/// Stores the new state before its entry actions; only Failed does more than log, and unknown
	/// values fall into the NotStarted branch through default.
	/// </summary>
	protected virtual void SwitchState(MiniGameState newState)
	{
		this.currentState = newState;
		switch (this.currentState)
		{
			case MiniGameState.NotStarted:
			default:
			{	
				Debug.Log("Change state: NotStarted");
				break;
			}	
		
			case MiniGameState.Tutorial:
			{	
				Debug.Log("Change state: Tutorial");
				break;
			}	
			
			case MiniGameState.Playing:
			{
				Debug.Log("Change state: Playing");
				break;
			}	
			
			case MiniGameState.Continue:
			{
				Debug.Log("Change state: Continue");
				break;
			}
			
			case MiniGameState.Failed:
			{
				Debug.Log("Change state: Failed");	

				// The games-played mission advances only if today's mission has that type, targets
				// this minigame, and the run scored above zero.
				if(Singleton<DailyMissionController>.I.currentMission.type == DAILY_MISSION_TYPE.MINIGAME_GAMES_PLAYED && this.minigameStatus.id == Singleton<DailyMissionController>.I.currentMission.idMinigame)
				{
                    if(this.minigameStatus.GetCurrentScore() > 0)
                    {
                        Singleton<DailyMissionController>.I.RefreshMissionMinigameGamesPlayedStatus(1);
                    }                    
				}
				// The score is reported on every failed run whatever the mission type, then saved
				// before the scene is left.
				Singleton<DailyMissionController>.I.RefreshMissionMinigameScore(this.minigameStatus.id, this.minigameStatus.GetCurrentScore());
				
				Singleton<GameController>.I.Save();
				
				this.miniGameUIView.ReturnToMinigameScene();
				break;
			}		
						
			case MiniGameState.Paused:
			{		
				Debug.Log("Change state: Paused");	
				break;
			}	
		}	
	}

	public MiniGameState GetCurrentMiniGameState()
	{
		return this.currentState;
	}
	
	public virtual void InitMiniGame()
	{
		miniGameUIView.DisableTutorialPanel();
		this.SwitchState(MiniGameState.Playing);
	}
	
	public virtual void EndMiniGame(GAMEOVER_REASON gameOverReason) {
		Debug.Log("EndMiniGame");
		
		this.attempts++;
		
		string gameOverText = String.Empty;		
		if(gameOverReason == GAMEOVER_REASON.FAIL) {
		    // Key is the matching minigame's nameKey plus a reason suffix; any other reason leaves
		    // the text empty. Attempts was counted first, so the first game over passes 1.
		    gameOverText = GameObjectTranslator.i18n(Singleton<MinigameDataController>.I.minigames.Find(x => x.id==this.minigameStatus.id).nameKey+".GameOver.Fail");
		} else if(gameOverReason == GAMEOVER_REASON.TIMEOUT) {
			gameOverText = GameObjectTranslator.i18n(Singleton<MinigameDataController>.I.minigames.Find(x => x.id==this.minigameStatus.id).nameKey+".GameOver.Time");
		}
        
        PopupContinueMiniGameController.Load(this.attempts, () =>{
			ContinueMiniGame();
		},
		() => {
		    QuitMiniGame();
		},
		gameOverText);
		
		SwitchState(MiniGameState.Continue);
	}
	
    public virtual void QuitMiniGame() {
		// Runs before SwitchState(Failed) because that state starts the fade tween whose
		// completion loads the minigame scene; killing tweens afterwards would cancel it.
		DG.Tweening.DOTween.KillAll();
		
		Debug.Log("QuitMiniGame");
		
		this.SwitchState(MiniGameState.Failed);
		
		// With the state already Failed this only restores time scale, which the fade tween needs
		// to advance if the game was paused.
		this.UnpauseMiniGame();
    }
	
	public virtual void ContinueMiniGame() {
		Debug.Log("ContinueMiniGame");

		if(this.miniGameTimerController != null)
		{
			if(this.miniGameTimerController.GetCurrentTime() < this.extraContinueTime)
			{
				this.miniGameTimerController.SetCurrentTime(this.extraContinueTime);
			}
			
			this.miniGameTimerController.SetUnlockContinue();
		}
		
		this.SwitchState(MiniGameState.Playing);
	}
	
	public void CreatePausePopup()
	{
		if(!this.isPaused)
		{
			this.isPaused = true;
			
			this.miniGameUIView.CreatePausePanel();	
		}
	}	
	
	public virtual void UnpauseMiniGame()
	{
		Time.timeScale = 1.0f;
		this.isPaused = false;
	    // From Failed no state is switched; otherwise the saved state or Playing resumes, and
	    // lastState is cleared either way.
	    if (this.currentState != MiniGameState.Failed && lastState != MiniGameState.NotDefined)
	    {
	    this.SwitchState(lastState);
	    }   else if (this.currentState != MiniGameState.Failed)
	    {
	    	this.SwitchState(MiniGameState.Playing);
	    }
		this.lastState = MiniGameState.NotDefined;
		
	}
	
	public virtual void PauseMinigame()
	{
		// Saved before SwitchState overwrites currentState; reached through the pause popup's
		// first callback, not from CreatePausePopup directly.
		this.lastState = this.currentState;
		Time.timeScale = 0.0f;
		this.SwitchState(MiniGameState.Paused);
	}
	
	public void ResetMiniGame()
	{		
		UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene(); 
		Singleton<SceneLoader>.I.Load(scene.name, null, false);
		Debug.Log("Cargamos: "+scene.name);
	}
	
	/// <summary>
	/// Losing focus or being backgrounded while Playing opens the pause popup; other states are
	/// left alone.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (this.currentState == MiniGameState.Playing && !hasFocus) {
			this.CreatePausePopup();
		}
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		if (this.currentState == MiniGameState.Playing && pauseStatus) {
			this.CreatePausePopup();
		}
	}
	
	private void LockOrientation()
	{
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToPortrait = Screen.autorotateToLandscapeLeft = Screen.autorotateToLandscapeRight = Screen.autorotateToPortraitUpsideDown = false;
	}
	
	private void UnlockOrientation()
	{
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToPortrait = Screen.autorotateToLandscapeLeft = Screen.autorotateToLandscapeRight = Screen.autorotateToPortraitUpsideDown = true;
	}
}
