/*
 * Base record of an owned product: id, purchase date and export flag. The matching catalog product
 * is resolved from the bought type.
 */
using System;
using UnityEngine;

public class BoughtProductObject {

	public int id;
	public DateTime boughtDate;
	public bool exportedToServer;

	public BoughtProductObject() {}

	public ProductObject GetProductObject() {
		return Singleton<ProductController>.I.GetProductObjectById (Singleton<ProductController>.I.GetTypeByBoughtType (this), this.id);
	}
}
