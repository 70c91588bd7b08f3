/*
 * Catalog potion with a translatable description key and a numbered set of potion kinds.
 */
using UnityEngine;

public class PotionObject:ProductObject {

	public enum POTION_TYPE {
		ENERGETIC = 1,
		HUNGER = 2,
		INJECTION = 3,
		RESTORE = 4,
		XP = 5
	}

	[TranslatableField]
	public string descriptionKey;

	public PotionObject() : base() {}
}
