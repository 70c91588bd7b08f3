// Short access to the GameController (global, so it wins over System.GC).
public static class GC {
	public static GameController I() {
		return Singleton<GameController>.I;
	}
}
