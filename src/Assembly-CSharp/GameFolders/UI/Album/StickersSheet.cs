/*
 * Album sheet record: its stickers and the reward price and clothes id.
 */
using System.Collections.Generic;

public class StickersSheet {
	public int id;
	public int rewardClothesId;
	public Price reward;
	public List<Sticker> stickers = new List<Sticker>();
}
