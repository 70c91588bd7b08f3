/*
 * Owned farm entry with an equipped flag, grouped by the product's slotName. Equipping clears
 * other owned items in that slot. Unequipping marks only the slot's default products as equipped.
 */
using System;
using UnityEngine;

public class BoughtFarmObject:BoughtProductObject {

	public bool equipped;

	public BoughtFarmObject() : base() {}

	public Boolean Equipped() {
		return equipped;
	}

	public void Equip(Boolean equip) {
		if (equip) {
			Equip ();
		} else {
			Unequip ();
		}
	}

	public void Equip() {
		foreach (BoughtFarmObject item in Singleton<PlayerController>.I.boughtFarm)
		{
			// Slots match on slotName alone, unlike decorations, which also compare room.
			if (item.GetFarmObject ().slotName == this.GetFarmObject ().slotName) {
				item.equipped = false;
			}
		}
		this.equipped = true;
	}

	public void Unequip() {
		foreach (FarmObject productFarmObject in Singleton<ProductController>.I.productsFarm.FindAll (x => x.slotName == this.GetFarmObject().slotName))
		{
			BoughtFarmObject bd = (BoughtFarmObject)Singleton<ProductController>.I.GetBoughtProductObjectById (typeof(BoughtFarmObject), productFarmObject.id);
			if (bd != null) {
				if (productFarmObject.byDefault) {
					bd.equipped = true;
				} else {
					bd.equipped = false;
				}
			}
		}
	}

	public FarmObject GetFarmObject() {
		return (FarmObject)Singleton<ProductController>.I.GetProductObjectById (typeof(FarmObject), id);
	}

}
