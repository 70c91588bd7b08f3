/*
 * Catalog in-app purchase with provider name, consumable flag and a numbered set of purchase
 * kinds.
 */
using UnityEngine;

public class IAPObject:ProductObject {

	public enum IAP_OBJECTS {
		ALL_FOOD = 1,
		UNLOCK_ALL_GAMES = 2,
		STARTER_PACK = 3,
		SUBSCRIPTION = 4
	}

	public string providerName;
	public bool isConsumable;

	public IAPObject() : base() {}

}
