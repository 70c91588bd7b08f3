/*
 * Draws one room: each bought decoration that is equipped and belongs to this room sets the sprite
 * of the slot whose Image name equals its type. The lights-off overlay shows while the player
 * sleeps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomController : MonoBehaviour {

    public ROOM room;
    public List<Image> decorationSlots;
    public GameObject lightsOff;

    public void LoadRoomWithDecoration() {
        foreach (BoughtDecorationObject bought in PlayerController.I.boughtDecoration.FindAll(x => x.Equipped() && x.GetProductObject().locationRoom == room.ToString())) {
            ShowDecoration(bought.GetProductObject());
        }
        lightsOff.SetActive(PlayerController.I.status.isSleeping);
    }

    // The decoration in the slot of its type.
    public void ShowDecoration(DecorationObject decoration) {
        // If no slot is named after the type, nothing is drawn. Slots with no equipped decoration
        // keep their current sprite.
        Image slot = decorationSlots.Find(x => x.name == decoration.type);
        if (slot != null) slot.sprite = Resources.Load<Sprite>("Sprites/Shop/ProductObjects/DecorationObjects/" + decoration.imageName);
    }
}
