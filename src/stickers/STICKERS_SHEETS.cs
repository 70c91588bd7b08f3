/// <summary>
/// Sheet ids 1 and 2, numbered from one.
/// </summary>
public enum STICKERS_SHEETS {
	SHEET_1 = 1, SHEET_2 = 2
}
