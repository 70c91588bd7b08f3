/*
 * Sets one level marker on the path with the level number and a star. Unreached levels (above the
 * player level) get an empty star with their sticker-pack icon. Reached levels get a full star and
 * no icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPathElementController : MonoBehaviour 
{
	Text levelLabel;
	Image stickerPackIcon;

	public void Configure(int levelToConfigure, int virtualPlayerLevel, int stickerPackId){
		levelLabel = gameObject.FindObject ("LevelLabel").GetComponent<Text>();
		stickerPackIcon = gameObject.FindObject ("StickerPackIcon").GetComponent<Image>();

		if (levelToConfigure > virtualPlayerLevel) {
			GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites/Misc/levelStarEmpty");
			stickerPackIcon.gameObject.SetActive (true);
		} else {
			GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprites/Misc/levelStarFull");
			stickerPackIcon.gameObject.SetActive (false);
		}

		levelLabel.text = levelToConfigure.ToString();

		// This check runs after the reached check, so a pack id outside 1 to 3 hides the icon even
		// on an unreached level. For example, level 7 at player level 5 with id 0 shows an empty
		// star with no icon.
		if (stickerPackId == 1) {
			stickerPackIcon.sprite = Resources.Load<Sprite>("Sprites/Album/stickersPackCommon");
		} else if (stickerPackId == 2) {
			stickerPackIcon.sprite = Resources.Load<Sprite>("Sprites/Album/stickersPackSpecial");
		} else if (stickerPackId == 3) {
			stickerPackIcon.sprite = Resources.Load<Sprite>("Sprites/Album/stickersPackUnique");
		} else {
			stickerPackIcon.gameObject.SetActive (false);
		}
	}
}
