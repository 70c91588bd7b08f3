/*
 * One plate on the consumables table: Load shows the item's sprite and count and resets the ghost
 * image to hidden and fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsumablePlateElement : MonoBehaviour {

    public BoughtConsumableObject consumableObject;
    public Image consumableIcon;
    public Image ghostConsumable;
    public Text quantityLabel;

    public void Load(BoughtConsumableObject consumableObject) {
        this.consumableObject = consumableObject;
        consumableIcon.sprite = Resources.Load<Sprite>("Sprites/Shop/ProductObjects/ConsumableObjects/" + consumableObject.GetProductObject().imageName);
        consumableIcon.color = new Color(1, 1, 1, 1);
        consumableIcon.gameObject.SetActive(true);
        ghostConsumable.color = new Color(1, 1, 1, 0);
        ghostConsumable.gameObject.SetActive(false);
        // For example, a quantity of 3 shows as x3.
        quantityLabel.text = "x" + consumableObject.currentQuantity;
    }
}
