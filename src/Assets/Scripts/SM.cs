using EazyTools.SoundManager;

// Short access to the sound manager: makes sure it exists.
public static class SM {
	public static SoundManager I() {
		return Singleton<SoundManager>.I;
	}
}
