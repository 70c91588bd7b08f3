public class Sticker {
	public int id;
	public int idSheet;
	public STICKER_QUALITY quality;
	public string nameKey;
	public string imageName;
}
