/*
 * Gives a traffic train a horn. Start picks left or right travel from the rotation, and each
 * physics step a ray looks ahead for the player. The horn sounds on the first hit only, because
 * canSound is never set back to true.
 */
using System;
using EazyTools.SoundManager;
using UnityEngine;

public class TrafficTrainBehavior : MonoBehaviour
{
    Vector2 dir;
    float distance = 800;
    bool canSound = true;
    // Start is called before the first frame update
    void Start()
    {
        // Reads the quaternion's y component, not an Euler angle; any nonzero value counts as
        // facing left.
        if (transform.rotation.y != 0) {
            dir = Vector2.left;
        } else {
            dir = Vector2.right;
        }
    }

    void FixedUpdate() {
        RaycastHit2D[] hit;
        // RaycastAll returns every collider along the 800-unit ray, so the player is found even
        // behind other objects.
        hit = Physics2D.RaycastAll(transform.position,dir, distance);
        foreach (RaycastHit2D objetoGolpeado in hit) {
            if(objetoGolpeado.collider != null && objetoGolpeado.collider.tag == "Player" && canSound) {
                if (UnityEngine.Random.Range(0, 101) < 50) {
                    SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficTrainHorn, .8f);
                } else {
                    SoundManager.I.PlaySound(AudioController.I.sfxMinigameTrafficTrainHorn, .8f);
                }
                canSound = false;
            }      
        }
        Debug.DrawRay(transform.position,dir * distance, Color.yellow, .05f);
    }
}
