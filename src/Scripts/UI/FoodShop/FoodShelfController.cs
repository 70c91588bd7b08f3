/*
 * Holds a shelf's XP, hunger and level texts and its band object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FoodShelfController : MonoBehaviour
{
    public Text xpValue,hungerValue,level;
    public GameObject band;
}
