/*
 * Owned food record whose quantities come from the consumable base class.
 */
using UnityEngine;

public class BoughtFoodObject:BoughtConsumableObject {

	public BoughtFoodObject() : base() {}
}
