/*
 * Holds one piano board tile: whether pressing it is right, whether it adds time, its position on
 * the logical board and its scene object.
 */
using UnityEngine;

public class PianoTile
{
	public bool correctTile;
	public bool addTimeTile;
	public Vector2 positionInLogicalBoardTile;
	public GameObject goTile;

	public PianoTile(string id, Color color, bool correctTile, bool addTimeTile, Vector2 positionInLogicalBoardTile, GameObject goTile)
	{
		this.correctTile = correctTile;
		this.addTimeTile = addTimeTile;
		this.positionInLogicalBoardTile = positionInLogicalBoardTile;
		this.goTile = goTile;
	}
}
