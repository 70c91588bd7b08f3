/*
 * Scene component holding a roulette prize's id, price and angle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

public class RoulettePrizeObject : MonoBehaviour
{
    public int id;
    public Price prize;
    public float angle;

    
}
