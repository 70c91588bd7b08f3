/*
 * Lets the player page through one room's non-default decorations in levelRequired order,
 * previewing each in the room and equipping or unequipping it. OnEnable hands Load the current
 * room's lowest-level non-default decoration. LoadProducts builds the list for the room of the
 * decoration passed in. Each LoadProduct redraws the room's equipped decorations and then draws
 * the one at currIdx over its slot. SetEquipped changes the player's bought entry, saves, and
 * redraws both the room and the current element.
 */
using System.Linq;
using UnityEngine;
using SoundManager = EazyTools.SoundManager;

// The decoration selector of the room's edit mode: the current room's decorations, shown in the room as they are browsed.
public class DecorationShopSelectorController : ProductShopSelectorController
{
    void OnEnable()
    {
        // First throws if the current room has no non-default decoration. Because OrderBy is
        // stable, ties in levelRequired keep catalogue order.
        this.Load(ProductController.I.productsDecoration.OrderBy(x => x.levelRequired).First(x => x.locationRoom == PlayerController.I.status.currentRoom.ToString() && x.byDefault == false));
    }

    protected override void LoadProducts(ProductObject productObject)
    {
        // The room comes from the decoration passed in, not from the player's current room, so the
        // list always matches that decoration's room.
        this.currentProducts = ProductController.I.productsDecoration.FindAll(x => x.locationRoom == ((DecorationObject)productObject).locationRoom && x.byDefault == false).OrderBy(x => x.levelRequired).Cast<ProductObject>().ToList();
    }

    protected override ProductObject LoadProduct()
    {
        this.TryDecoration();

        return this.currentProducts[this.currIdx];
    }

    public void TryDecoration()
    {
        DecorationObject decoration = (DecorationObject)this.currentProducts[this.currIdx];
        RoomController room = FindObjectOfType<MainSceneController>().GetCurrentRoom();

        // Redrawing the equipped decorations first restores slots that an earlier preview
        // overwrote. The next line then puts the shown decoration over its type's slot.
        room.LoadRoomWithDecoration();
        room.ShowDecoration(decoration);
    }

    public override void Equip()
    {
        this.SetEquipped(true);
    }

    public override void Unequip()
    {
        this.SetEquipped(false);
    }

    // Equips or unequips the decoration shown, keeps it, and shows the room as it now is.
    private void SetEquipped(bool equip)
    {
        SoundManager.SoundManager.I.PlaySound(AudioController.I.sfxUISwitchOn);
        // The shown decoration must be among the bought ones, since Find returns null otherwise.
        BoughtDecorationObject bought = PlayerController.I.boughtDecoration.Find(x => x.id == this.currentProducts[this.currIdx].id);
        if (equip)
            bought.Equip();
        else
            bought.Unequip();
        // The change is saved before the room is redrawn, so the redraw reads the new equipped
        // state.
        GC.I().Save();

        FindObjectOfType<MainSceneController>().GetCurrentRoom().LoadRoomWithDecoration();
        this.LoadCurrentElement(true);
    }
}
