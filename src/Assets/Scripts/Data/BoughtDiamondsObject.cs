/*
 * Owned diamond-pack record with only the base bought-product fields.
 */
using UnityEngine;

public class BoughtDiamondsObject:BoughtProductObject {

	public BoughtDiamondsObject() : base() {}
}
