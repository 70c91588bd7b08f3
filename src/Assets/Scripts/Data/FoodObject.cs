/*
 * Catalog food with experience, hunger and taste values, a required level, and a nested shelf
 * position.
 */
using UnityEngine;

public class FoodObject:ProductObject {

	public int xp;
	public int hunger;
	public int tasty;
	public int levelRequired;
	public bool payWithVideo;
	public bool isDrinkable;
	public FoodShelf shelf;

	public FoodObject() : base() {}

	public class FoodShelf {
		public int id;
		public int section;
	}

}
