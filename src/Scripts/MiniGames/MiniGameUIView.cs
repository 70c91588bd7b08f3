/*
 * Drives the minigame overlay: an opaque black bumper image fades out when the manager calls
 * GetMiniGameReady and fades back in before the minigame menu scene loads. The score text follows
 * the manager's status each frame while Playing, and the pause popup's buttons call back into the
 * manager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameUIView : MonoBehaviour 
{
	public GameObject tutorialPanel;
	
	public Text scoreMiniGameText;
	
	public Image clockBar;
	
	private MiniGameManager miniGameManager;
	
	public GameObject bumperPanel;
	
	private void Awake()
	{
		this.miniGameManager = FindObjectOfType<MiniGameManager>().GetComponent<MiniGameManager>();
		// Starts fully opaque so the scene stays hidden until GetMiniGameReady fades it.
		bumperPanel.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f,1.0f);
		DOTween.defaultEaseOvershootOrAmplitude = 1.08f;
	}
	
	private void Update()
	{
		if(this.miniGameManager.GetCurrentMiniGameState() == MiniGameState.Playing) {
			this.SetScore(this.miniGameManager.minigameStatus.GetCurrentScore());
		}
	}
	
	public void SetScore(int newScore)
	{
		// Groups thousands with the current culture's separator: 12345 becomes "12,345" where that
		// separator is a comma; 0 stays "0".
		string score = newScore.ToString("#,##0");
		this.scoreMiniGameText.text = score;
	}
	public void DisableTutorialPanel()
	{
		if(this.tutorialPanel.activeSelf)
		{
			this.tutorialPanel.SetActive(false);
		}
	}
	
	public void CreatePausePanel()
	{
		// Callbacks in order: pause, resume, restart, quit.
		PopupMinigamesPauseController.Load( ()=>
		{
			miniGameManager.PauseMinigame();
		},
		()=>{
			miniGameManager.UnpauseMiniGame();
		},
		()=>{
			miniGameManager.ResetMiniGame();
		},
		()=>{
			miniGameManager.QuitMiniGame();
		});
	}
	
	public void GetMiniGameReady()
	{
		Debug.Log("GetMiniGameReady");
		bumperPanel.GetComponent<Image>().DOFade(0.0f, 0.25f);
	}
	
	public void ReturnToMinigameScene()
	{
		bumperPanel.GetComponent<Image>().DOFade(1.0f, 0.15f).OnComplete(() =>{
			if(Screen.orientation != ScreenOrientation.Portrait)
			{
				Screen.orientation = ScreenOrientation.Portrait;
			}
			
			Singleton<SceneLoader>.I.Load("MinigamesScene", "forceOpenMinigamePanel", "true");			
		});
	}
}
