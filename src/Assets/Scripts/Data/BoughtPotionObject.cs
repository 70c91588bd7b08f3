/*
 * Owned potion record whose quantities come from the consumable base class.
 */
using UnityEngine;

public class BoughtPotionObject:BoughtConsumableObject {

	public BoughtPotionObject() : base() {}
}
