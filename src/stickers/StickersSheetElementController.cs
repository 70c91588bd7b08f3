/*
 * Loads every sticker element with this component's sheet, on Start and whenever Load is called
 * again, as Done does after a pack is opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StickersSheetElementController : MonoBehaviour {

    public STICKERS_SHEETS sheet;

    public List<StickerElementController> stickerElements;

	// Use this for initialization
	void Start () {
        Load();
    }

    public void Load()
    {
        foreach(var stickerElement in this.stickerElements)
        {
            stickerElement.Load(sheet);
        }
    }
}
