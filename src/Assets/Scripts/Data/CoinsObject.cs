/*
 * Catalog coin pack with a translatable reward price and a bonus percentage.
 */
using UnityEngine;

public class CoinsObject:ProductObject {

	[TranslatableField]
	public Price rewardCoins;
	public int plusPercentage;

	public CoinsObject() : base() {}
}
