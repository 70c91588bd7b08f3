/// <summary>
/// Ids start at 1; PianoMiniGameManager casts PIANO to find its status by id.
/// </summary>
public enum MINIGAME {
	PIANO = 1, RUN = 2, RACE = 3, TRAIN = 4, TREE = 5, TRAFFIC = 6, BUBBLES = 7, FIND = 8, BASKET = 9
}
