/*
 * Owned clothing entry with an equipped flag. Equipping clears every owned item of the same type
 * before marking this one. Catalog data comes from ProductController by id.
 */
using System;
using UnityEngine;

public class BoughtClothesObject:BoughtProductObject {

	public bool equipped;

	public BoughtClothesObject() : base() {}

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
		foreach (BoughtClothesObject item in Singleton<PlayerController>.I.boughtClothes)
		{
			if (item.GetProductObject ().type == this.GetProductObject ().type) {
				item.equipped = false;
			}
		}
		this.equipped = true;
	}

	/// <summary>
	/// Resets the whole type rather than only this item, so the default piece of that type is
	/// equipped again; products with no bought entry are skipped.
	/// </summary>
	public void Unequip() {
		foreach (ClothesObject productClothesObject in Singleton<ProductController>.I.productsClothes.FindAll (x => x.type == this.GetProductObject().type))
		{
			BoughtClothesObject bco = (BoughtClothesObject)Singleton<ProductController>.I.GetBoughtProductObjectById (typeof(BoughtClothesObject), productClothesObject.id);
			if (bco != null) {
				if (productClothesObject.byDefault) {
					bco.equipped = true;
				} else {
					bco.equipped = false;
				}
			}
		}
	}

	public ClothesObject GetProductObject() {
		return (ClothesObject)Singleton<ProductController>.I.GetProductObjectById (typeof(ClothesObject), id);
	}
}
