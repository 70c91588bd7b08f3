/*
 * Fills the fixed plates with food first, then potions, leaving out anything with a zero count,
 * whenever the table is enabled or Refresh is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsumablesTableController : MonoBehaviour {

    public List<ConsumablePlateElement> plates;

    void OnEnable() {
        Refresh();
    }

    public void Refresh() {
        List<BoughtConsumableObject> consumables = new List<BoughtConsumableObject>();
        consumables.AddRange(PlayerController.I.boughtFood.FindAll(x => x.currentQuantity > 0));
        consumables.AddRange(PlayerController.I.boughtPotions.FindAll(x => x.currentQuantity > 0));

        // Plates beyond the item count are hidden; with 3 plates and 5 items, the last two items
        // are not shown.
        for (int i = 0; i < plates.Count; i++) {
            plates[i].gameObject.SetActive(i < consumables.Count);
            if (i < consumables.Count) plates[i].Load(consumables[i]);
        }
    }
}
