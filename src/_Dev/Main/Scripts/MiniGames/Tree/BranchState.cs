/*
 * Shows or hides a branch's star sprite and records the result in haveStar. With no starGO
 * assigned, SetStar does nothing and haveStar is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class BranchState : MonoBehaviour
{
    [HideInInspector] public bool haveStar;

    public GameObject starGO;
    
    public void SetStar(bool have) {
        if (starGO == null) {
            return;
        }
        if (have) {
            starGO.GetComponent<SpriteRenderer>().enabled = true;
            haveStar = true;
        } else {
            starGO.GetComponent<SpriteRenderer>().enabled = false;
            haveStar = false;
        }
    }
}
