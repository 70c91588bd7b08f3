/*
 * Owned in-app purchase record with only the base bought-product fields.
 */
using UnityEngine;

public class BoughtIAPObject:BoughtProductObject {

	public BoughtIAPObject() : base() {}
}
