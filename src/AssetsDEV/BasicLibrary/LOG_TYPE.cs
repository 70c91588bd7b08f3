/// <summary>
/// Log levels with explicit values, from NONE = 0 up to ALL = 3.
/// </summary>
public enum LOG_TYPE {
	NONE = 0, ERROR = 1, WARNING = 2, ALL = 3
}
