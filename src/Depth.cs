/*
 * Each frame, sorts the sprite by negative world Y, drawing lower objects in front.
 */
using UnityEngine;

public class Depth : MonoBehaviour {

      SpriteRenderer sr;

      void Start () {
          sr = GetComponent<SpriteRenderer>();
      }
     
      void Update () {
          sr.sortingOrder = (int)(-transform.position.y); 
      }
}
