/// <summary>
/// Lists the states a minigame can be in, from NotDefined to Continue.
/// </summary>
public enum MiniGameState {
	NotDefined, NotStarted, Tutorial, Playing, Failed, Paused, Continue
}
