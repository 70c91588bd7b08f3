/*
 * Pairs one dirt element kind with its 2D position.
 */
using UnityEngine;


public class DirtElement 
{
	public DIRT_ELEMENT dirtElement;
	public Vector2 position;
}
