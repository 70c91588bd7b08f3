/*
 * Wraps one Unity WWW request per instance. Load sends it, waits, then passes the response text to
 * the success callback or the error text to the error callback. A successful body that parses to
 * the maintenance code shows a blocking popup instead of calling back. Transport errors show a
 * reconnect popup unless the caller opts out. StartTimeOut can run alongside Load and dispose the
 * pending request after a delay, which makes Load skip every callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class WWWController {

	public const string appIdIOS = "YOUR_ITUNES_APP_ID"; //APP ID FROM ITUNES CONNECT
	public const string appIdAndroid = "YOUR_ANDROID_PACKAGE_NAME"; //APP ID FROM PACKAGE INFO ON ANDROID MANIFEST

	private WWW m_www;
	/// <summary>
	/// Set on each Load call; when true, the maintenance check is skipped and any successful body
	/// goes straight to the success callback.
	/// </summary>
	private bool disableFeedbackFromServer;

	public IEnumerator StartTimeOut(float timeout) {
		yield return new WaitForSeconds(timeout);
		ClearWWW ();
	}

	public WWW GetWWW() {
		return m_www;
	}

	public IEnumerator Load(string url, byte[] data, Dictionary<string, string> headers, UnityAction<string> onOkCallback = null, UnityAction<string> onErrorCallback = null, bool disableFeedbackFromServer = false, bool handleDisconnectionManually = false) {
		m_www = new WWW (url, data, headers);
		this.disableFeedbackFromServer = disableFeedbackFromServer;
		yield return m_www;

		// Null here means ClearWWW ran during the wait, for example from StartTimeOut, so neither
		// callback fires.
		if (m_www != null) {
			if (m_www.error == null) {
				if (this.disableFeedbackFromServer) {
					if (onOkCallback != null) {
						onOkCallback (m_www.text);
					}
				} else if (CheckServerAvailability (m_www.text)) {
					if (onOkCallback != null) {
						onOkCallback (m_www.text);
					}
				}
			} else {
				if (onErrorCallback != null) {
					onErrorCallback (m_www.error);
				}
				// The error callback always runs first; this flag suppresses only the shared
				// reconnect popup.
				if (!handleDisconnectionManually) {
					OnServerError (m_www.error);
				}
			}


			ClearWWW ();
		}
	}

	/// <summary>
	/// Same routing as Load but for a caller-supplied WWW, with the maintenance check and error
	/// popup always applied.
	/// </summary>
	IEnumerator GenericResponseHandler(WWW www, UnityAction<string> onOkCallback = null, UnityAction<string> onErrorCallback = null) {
		yield return www;

		if (www.error == null) {
			if (CheckServerAvailability (www.text)) {
				if (onOkCallback != null) {
					onOkCallback (www.text);
				}
			}
		} else {
			if (onErrorCallback != null) {
				onErrorCallback (www.error);
			}
			OnServerError (www.error);
		}
	}

	public void ClearWWW() {
		if (m_www != null) {
			m_www.Dispose ();
			m_www = null;
			System.GC.Collect ();
		}
	}

	private bool CheckServerAvailability(string response){
		int responseCode;
		// A non-numeric body, such as JSON text, fails to parse and leaves 0, which is not the
		// maintenance code, so it counts as available.
		int.TryParse (response, out responseCode);
		if (responseCode == (int)ERROR_CODES.MAINTENANCE_MODE) {
			ModalPanel modalPanel = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
			ModalPanelDetails details = new ModalPanelDetails {
				title = GameObjectTranslator.i18n ("Popup.Maintenance.Title"),
				question = GameObjectTranslator.i18n ("Popup.Maintenance.Text"),
				hideCloseButton = true,
				autoSFX = true
			};
			details.button1Details = new EventButtonDetails {
				buttonTitle = "OK",
				action = delegate {
                    SceneLoader.I.Load ("LoadingScene");
                }
			};
			modalPanel.NewChoice(details);
			return false;
		} else {
			return true;
		}
	}

	private void OnServerError(string error) {
		// Opens a new panel only while fewer than two exist, which limits stacked error dialogs
		// when several requests fail.
		if (Object.FindObjectsOfType<ModalPanel>().Length < 2) {
			ModalPanel modalPanel = ModalPanel.CreateI(ModalPanel.ModalPanelCreateOptions.Default);
			ModalPanelDetails details = new ModalPanelDetails {
				title = GameObjectTranslator.i18n ("Popup.ServerError.Title"),
				question = GameObjectTranslator.i18n ("Popup.ServerError.Text"),
				hideCloseButton = true,
				autoSFX = true
			};
			details.button1Details = new EventButtonDetails {
				buttonTitle = GameObjectTranslator.i18n ("Word.Reconnect"),
				action = delegate {
					SceneLoader.I.Load ("LoadingScene");
				}
			};
			modalPanel.NewChoice(details);
		}
	}

	public enum ERROR_CODES
	{
		AUTH_FAILED = -400010,
		MAINTENANCE_MODE = -400020
	}

	public enum RETURN_CODES
	{
		LOGIN_OK = -200010,
		SAVE_GAME_OK = -200020
	}

}
