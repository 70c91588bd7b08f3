/// <summary>
/// Chooses MOVE_POSITION or RESIZE as the safe-area behaviour.
/// </summary>
public enum SafeAreaBehaviourMode {
	MOVE_POSITION, RESIZE
}
