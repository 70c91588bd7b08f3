using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

// Translates the Text of its GameObject; i18n gives the English text of a key (the key itself when missing).
public class GameObjectTranslator : MonoBehaviour {
	static JSONNode texts;

	void Start() {
		Text label = GetComponent<Text>();
		if (label != null) {
			label.text = i18n(label.text);
		}
	}

	public static string i18n(string key) {
		// The table loads once per run; a missing asset gives an empty table, so every key comes
		// back unchanged.
		if (texts == null) {
			TextAsset asset = Resources.Load<TextAsset>("i18n/en");
			texts = asset != null ? JSON.Parse(asset.text) : new JSONObject();
		}
		string text = texts[key];
		return string.IsNullOrEmpty(text) ? key : text;
	}
}
