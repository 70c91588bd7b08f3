/*
 * Owned sticker-pack record whose quantities come from the consumable base class.
 */
using UnityEngine;

public class BoughtStickersPackObject:BoughtConsumableObject {

	public BoughtStickersPackObject() : base() {}
}
