/*
 * Drives the player account scene: it shows birth date, XP multiplier and nick, lays out the level
 * path, and lets the player rename themselves through a modal. When the scene was loaded with the
 * levelUp parameter "1", the path starts one level back and animates to the current level, with
 * buttons and scrolling locked until the animation callback unlocks them.
 */
using UnityEngine;
using UnityEngine.UI;
using EazyTools.SoundManager;

public class PlayerAccountSceneController : GenericSceneController
{
	public Text nick;
	public Text dateOfBirth;
	public Text XPMultiplier;
	public GameObject settingsPanel;

	public LevelPathController levelPathController;

	public Button closeButton;
	public Button editNickButton;
	public Button settingsButton;
	public ScrollRect scroll;

	private bool levelUpFlag = false;

	public void OpenSettings(){
		settingsPanel.SetActive (true);
	}

	public override void GoBack ()
	{
		Singleton<SceneLoader>.I.Load ("MainScene");
	}

	void Start(){ // called once when enter this scene
		dateOfBirth.text = Singleton<PlayerController>.I.dateOfBirth.ToString ("yyyy-MM-dd HH:mm:ss");
		XPMultiplier.text = Singleton<PlayerController>.I.status.ExpMultiplier.ToString ();

		levelUpFlag = Singleton<SceneLoader>.I.GetParam ("levelUp") == "1"; // if we must play level up

		// With Level 4, the path is laid out as if at level 3 and then the character moves from 3
		// to 4. UnlockUI runs only from that completion callback.
		if(levelUpFlag){
			LockUI (); // disable interaction with ui while playing animation
			levelPathController.ConfigurePathElements (Singleton<PlayerController>.I.Level - 1);
			levelPathController.AnimateFromLevelToLevel (
				Singleton<PlayerController>.I.Level - 1,
				Singleton<PlayerController>.I.Level,
				() => {
					UnlockUI ();
				}
			);
		}else{
			levelPathController.ConfigurePathElements (Singleton<PlayerController>.I.Level);
		}
	}

	void LockUI(){
		closeButton.interactable = false;
		settingsButton.interactable = false;
		editNickButton.interactable = false;
		scroll.enabled = false;
	}

	void UnlockUI(){
		closeButton.interactable = true;
		settingsButton.interactable = true;
		editNickButton.interactable = true;
		scroll.enabled = true;
	}

	protected override void Update ()
	{
		base.Update ();
		// Refreshed every frame, so a nick set by DoChangueNick appears without any explicit
		// redraw.
		nick.text = Singleton<PlayerController>.I.Nick;
	}

	/// <summary>
	/// Accepts 3 to 15 characters inclusive and rejects any nick containing an entry of the list.
	/// For example, "ab" fails on length and "a;b" fails on the semicolon.
	/// </summary>
	private bool validateNick(string nick){
		string[] blackList = {"--", ";--", ";", "/*", "*/", "@@", "@"};
		if (nick.Length < 3 || nick.Length > 15) {
			return false;
		}
		foreach (string forbiddenKeyword in blackList) {
			if (nick.Contains(forbiddenKeyword)) {
				return false;
			}
		}
		return true;
	}

	public void ChangueNick ()
	{
		Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);

		ModalPanel modal = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
		ModalPanelDetails md = new ModalPanelDetails
		{
			title = GameObjectTranslator.i18n("Popup.SetNick.Title"),
			question = GameObjectTranslator.i18n("Popup.SetNick.Text"),
			showInput = true,
			placeholderText = Singleton<PlayerController>.I.Nick,
			hideCloseButton = true,
			autoSFX = false
		};


		md.button1Details = new EventButtonDetails
		{
			buttonTitle = "OK",
			actionWithInputValue = (nick) => { 
				DoChangueNick(nick);
			}
		};
		modal.NewChoice(md);
	}

	private void DoChangueNick(string nick)
	{
		// A valid nick is stored and saved at once. An invalid one only opens an OK-only notice,
		// and the old nick stays in place.
		if (validateNick (nick)) {
			Singleton<PlayerController>.I.Nick = nick;
			Singleton<GameController>.I.Save ();
		} else {
			ModalPanel modal = ModalPanel.CreateI (ModalPanel.ModalPanelCreateOptions.Default);
			ModalPanelDetails md = new ModalPanelDetails{ 
				title = GameObjectTranslator.i18n("Popup.NickInvalid.Title"),
				question = GameObjectTranslator.i18n("Popup.NickInvalid.Text"), 
				hideCloseButton = true,
				autoSFX = false
			};

			md.button1Details = new EventButtonDetails { 
				buttonTitle = "OK"
			};
			modal.NewChoice (md);
		}
	}
}
