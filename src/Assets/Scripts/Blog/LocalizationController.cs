/// <summary>
/// Singleton holding the current language, English unless changed; GetCurrentLang returns it.
/// </summary>
public class LocalizationController : Singleton<LocalizationController> {
	public Languages currentLang = Languages.English;

	public Languages GetCurrentLang() {
		return currentLang;
	}
}
