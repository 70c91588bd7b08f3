/*
 * Holds a room's dirt: element and spiderweb lists, background dirt percentage and last-cleaned
 * time.
 */
using System.Collections.Generic;

public class DirtRoomData 
{
    public ROOM room;
	public List<DirtElement> dirtElements;
	public List<SPIDERWEB_ELEMENT> spiderwebElements;
	public int percentageOfBgDirt;
	public System.DateTime lastCleaned;

	/// <summary>
	/// Sets an empty, just-cleaned state and returns itself for chaining.
	/// </summary>
	public DirtRoomData LoadDefaultValues (ROOM room)
	{
		dirtElements = new List<DirtElement> ();
		spiderwebElements = new List<SPIDERWEB_ELEMENT> ();
		percentageOfBgDirt = 0;
		lastCleaned = System.DateTime.Now;
        this.room = room;

		return this;
	}
}
