/*
 * Owned decoration entry with an equipped flag. Equipping clears owned items sharing both type and
 * locationRoom. Unequipping resets that group so only default products stay equipped.
 */
using System;
using UnityEngine;

public class BoughtDecorationObject:BoughtProductObject {

	public bool equipped;

	public BoughtDecorationObject() : base() {}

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
		foreach (BoughtDecorationObject item in Singleton<PlayerController>.I.boughtDecoration)
		{
			// Matching needs both type and room, so an item of the same type in another room stays
			// equipped.
			if (item.GetProductObject ().type == this.GetProductObject ().type && item.GetProductObject().locationRoom == this.GetProductObject().locationRoom) {
				item.equipped = false;
			}
		}
		this.equipped = true;
	}

	public void Unequip() {
		foreach (DecorationObject productDecorationObject in Singleton<ProductController>.I.productsDecoration.FindAll (x => x.type == this.GetProductObject().type && x.locationRoom == this.GetProductObject().locationRoom))
		{
			BoughtDecorationObject bd = (BoughtDecorationObject)Singleton<ProductController>.I.GetBoughtProductObjectById (typeof(BoughtDecorationObject), productDecorationObject.id);
			if (bd != null) {
				if (productDecorationObject.byDefault) {
					bd.equipped = true;
				} else {
					bd.equipped = false;
				}
			}
		}
	}

	/// <summary>
	/// Hides the base GetProductObject with a typed DecorationObject lookup by id.
	/// </summary>
	public DecorationObject GetProductObject() {
		return (DecorationObject)Singleton<ProductController>.I.GetProductObjectById (typeof(DecorationObject), id);
	}
}
