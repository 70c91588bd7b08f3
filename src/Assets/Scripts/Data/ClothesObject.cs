/*
 * Catalog clothing; type groups equipping, and expMultiplier is read by reflection for experience.
 */
using UnityEngine;

public class ClothesObject:ProductObject {

	public int levelRequired;
	public string slotName;
	public string attachmentName;
	public string type;
	public bool byDefault;
	public double expMultiplier;

	public ClothesObject() : base() {}
}
