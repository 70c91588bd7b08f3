/*
 * Owned coin-pack record with only the base bought-product fields.
 */
using UnityEngine;

public class BoughtCoinsObject:BoughtProductObject {

	public BoughtCoinsObject() : base() {}
}
