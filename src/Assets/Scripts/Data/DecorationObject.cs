/*
 * Catalog decoration, equipped per type and room, contributing expMultiplier to experience gains.
 */
using System;
using UnityEngine;

public class DecorationObject:ProductObject {

	public string locationRoom;
	public int levelRequired;
	public String type;
	public bool byDefault;
	public double expMultiplier;

	public DecorationObject() : base() {}
}
