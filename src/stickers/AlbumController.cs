/*
 * Builds the sticker sheets from config data sorted by id, and picks random stickers of one
 * quality from all sheets at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AlbumController : Singleton<AlbumController> {
	public List<StickersSheet> stickersSheets = new List<StickersSheet>();

	public void LoadFromConfig(List<GameConfigData.StickersSheetData> sheetsData) {
		// A null list gives no sheets. Quality is cast straight from the config number to
		// STICKER_QUALITY.
		stickersSheets = (sheetsData ?? new List<GameConfigData.StickersSheetData>()).OrderBy(x => x.id).Select(x => new StickersSheet {
			id = x.id,
			rewardClothesId = x.rewardClothesId,
			reward = new Price(x.rewardCoins, x.rewardDiamonds),
			stickers = x.stickers.Select(s => new Sticker { id = s.id, quality = (STICKER_QUALITY)s.quality, imageName = s.imageName }).ToList()
		}).ToList();
	}

	public Sticker GetRandomSticker(STICKER_QUALITY quality) {
		List<Sticker> candidates = stickersSheets.SelectMany(x => x.stickers).Where(x => x.quality == quality).ToList();
		// With no sticker of that quality, Range(0, 0) gives 0, and indexing the empty list
		// throws.
		return candidates[Random.Range(0, candidates.Count)];
	}
}
