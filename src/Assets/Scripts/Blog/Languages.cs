/// <summary>
/// Languages the game can be set to; English is the first value.
/// </summary>
public enum Languages {
	English, Spanish
}
