/*
 * Loads scenes by name and stores a string dictionary of parameters that code in the next scene
 * reads through GetParam. Loading is either immediate with LoadScene or step by step with
 * LoadSceneAsync, and can optionally show a lock screen and run a callback once the scene is in
 * place. Each load replaces the stored parameters entirely.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

// Loads scenes and keeps the parameters given to the next one.
public class SceneLoader : Singleton<SceneLoader> {
	private Dictionary<string, string> sceneParams = new Dictionary<string, string>();

	/// <summary>
	/// Shorthand for one optional key. A null key passes no parameters; a key with a null value is
	/// stored, but GetParam then returns empty for it.
	/// </summary>
	public void Load(string sceneName, string paramKey = null, string paramValue = null) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		if (paramKey != null) {
			parameters[paramKey] = paramValue;
		}
		Load(sceneName, parameters, false);
	}

	public void Load(string sceneName, Dictionary<string, string> parameters, bool showLoader, bool async = false, UnityAction onLoaded = null) {
		// A null dictionary becomes an empty one, so GetParam never looks into null.
		sceneParams = parameters ?? new Dictionary<string, string>();
		if (showLoader) {
			LockWhileLoadController.Show();
		}
		if (async) {
			StartCoroutine(LoadAsync(sceneName, onLoaded));
		} else {
			SceneManager.LoadScene(sceneName);
			if (onLoaded != null) {
				StartCoroutine(AfterLoad(onLoaded));
			}
		}
	}

	// The scene loads in the next frame: the callback waits for it.
	IEnumerator AfterLoad(UnityAction onLoaded) {
		yield return null;
		onLoaded();
	}

	IEnumerator LoadAsync(string sceneName, UnityAction onLoaded) {
		AsyncOperation ao = SceneManager.LoadSceneAsync(sceneName);
		// Waits one frame at a time until the operation reports that it is done, and only then
		// runs the callback.
		while (!ao.isDone) {
			yield return null;
		}
		if (onLoaded != null) {
			onLoaded();
		}
	}

	/// <summary>
	/// Returns an empty string both when the key is missing and when its value is null.
	/// </summary>
	public string GetParam(string key) {
		string value;
		return sceneParams.TryGetValue(key, out value) && value != null ? value : string.Empty;
	}
}
