/// <summary>
/// Lets a key be translated as key.i18n() through GameObjectTranslator.
/// </summary>
public static class StringExtensions {
	public static string i18n(this string key) {
		return GameObjectTranslator.i18n(key);
	}
}
