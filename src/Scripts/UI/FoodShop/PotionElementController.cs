/*
 * Holds the UI parts of one potion row, filled in and read by PotionsShopSceneController.
 */
using UnityEngine;
using UnityEngine.UI;

public class PotionElementController : MonoBehaviour
{
    public Image imageIcon;
    public PotionObject potionObject;
    public Text nameLabel;
    public Text description;
    public Text price;
    public Image priceIcon;
    public Text quantity;
}
