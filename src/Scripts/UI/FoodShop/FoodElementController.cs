/*
 * Holds Inspector references for one food entry: its icon, data, price display and shelf.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodElementController : MonoBehaviour
{
    public Image imageIcon;
    public FoodObject foodObject;
    public Text price;
    public Image priceIcon;
    public FoodShelfController foodShelf;
}
