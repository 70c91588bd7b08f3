/*
 * Catalog diamond pack with provider, bonus percentage, deal flags and a translatable total.
 */
using UnityEngine;

public class DiamondsObject:ProductObject {

	public string providerName;
	public int plusPercentage;
	public bool isBestDeal;
	public bool isPopular;
	[TranslatableField]
	public Price totalDiamonds;

	public DiamondsObject() : base() {}
}
