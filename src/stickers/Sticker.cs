/// <summary>
/// A plain data record for a sticker, holding an id, a quality and an image name, with no
/// behaviour.
/// </summary>
public class Sticker {
	public int id;
	public STICKER_QUALITY quality;
	public string imageName;
}
