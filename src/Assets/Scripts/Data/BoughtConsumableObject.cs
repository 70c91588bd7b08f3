/*
 * Owned product base that also tracks current and cumulative quantities.
 */
using UnityEngine;

public class BoughtConsumableObject:BoughtProductObject {

	public int currentQuantity;
	public int cumulativeQuantity;

	public BoughtConsumableObject() : base() {}
}
