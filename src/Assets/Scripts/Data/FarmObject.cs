/*
 * Catalog farm item; owned entries equip per slotName, and capacity and spawn time are stored
 * here.
 */
using UnityEngine;

public class FarmObject:ProductObject {

	public int levelRequired;
	public bool byDefault;
	public double expMultiplier;
	public int capacity;
	public float timeSpawn;
	public string slotName;
	public string attachmentName;

	public FarmObject() : base() {}

}
